/*
 * Abstract base for tasks that wrap another task with hooks around execution and cancellation.
 * Execute calls PreExecute, runs the wrapped task, waits for it to complete, calls PostExecute,
 * and then releases its own completion event. Cancel calls PreCancel, the wrapped task's Cancel
 * and PostCancel in order. The progression is supplied by the subclass and is never derived from
 * the wrapped task.
 */
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces.Progression;
using System;
using System.Threading;

namespace Solvanex.Export.Common.Tasks
{
   /// <summary>
   /// Represents a task decorator.
   /// </summary>
   public abstract class TaskDecorator : IExportTask
   {
      private readonly IExportTask decoratedTask;
      /// <summary>
      /// Set only by Execute; a task that is cancelled but never executed leaves WaitForCompletion
      /// blocking until its timeout.
      /// </summary>
      private readonly ManualResetEvent waitForCompletion;


      #region Constructors

      protected TaskDecorator(IExportTask decoratedTask, IProgression progression)
      {
         if (decoratedTask == null)
         {
            throw new ArgumentNullException("decoratedTask");
         }

         if (progression == null)
         {
            throw new ArgumentNullException("progression");
         }

         this.decoratedTask = decoratedTask;
         this.Progression = progression;
         this.waitForCompletion = new ManualResetEvent(false);
      }

      #endregion

      #region IExportTask Members

      /// <see cref="IExportTask"/>
      public IProgression Progression { get; private set; }

      /// <see cref="IExportTask"/>
      public void Execute()
      {
         try
         {
            this.PreExecute();
            this.decoratedTask.Execute();
            // Inner Execute may return early; waiting here keeps PostExecute and this decorator's
            // completion after the real end of the work.
            this.decoratedTask.WaitForCompletion(); // Wait for true completion.
            this.PostExecute();
         }
         finally
         {
            // Released even when a hook or the inner task throws, so waiters never hang; the
            // exception still propagates to the caller of Execute.
            this.waitForCompletion.Set();
         }
      }

      public bool WaitForCompletion(int millisecondsTimeout = -1)
      {
         return this.waitForCompletion.WaitOne(millisecondsTimeout);
      }

      /// <see cref="IExportTask"/>
      public void Cancel()
      {
         this.PreCancel();
         this.decoratedTask.Cancel();
         this.PostCancel();
      }

      /// <see cref="IExportTask"/>
      public ExportFeature Features => this.decoratedTask.Features;

      #endregion

      #region Hooks

      protected virtual void PostCancel()
      {
      }

      protected virtual void PostExecute()
      {
      }

      protected virtual void PreCancel()
      {
      }

      protected virtual void PreExecute()
      {
      }

      #endregion
   }
}
