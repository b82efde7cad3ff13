/*
 * Pairs an existing export task with a different progression object. Execution, waiting,
 * cancellation and features are passed straight through to the inner task, while Progression
 * returns only the supplied object. Disposal releases that progression when it is disposable and
 * leaves the inner task untouched.
 */
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces.Progression;
using System;

namespace Solvanex.Export.Common.Tasks
{
   internal class DecoratorTask : IExportTask, IDisposable
   {
      private readonly IExportTask innerTask;
      private readonly IProgression progression;

      internal DecoratorTask(IExportTask innerTask, IProgression progression)
      {
         if (innerTask == null)
         {
            throw new ArgumentNullException("innerTask");
         }
         if (progression == null)
         {
            throw new ArgumentNullException("progression");
         }

         this.innerTask = innerTask;
         this.progression = progression;
      }

      public IProgression Progression
      {
         get
         {
            return this.progression;
         }
      }

      public ExportFeature Features
      {
         get
         {
            return this.innerTask.Features;
         }
      }

      public void Dispose()
      {
         // Only the progression is disposed; the inner task keeps its own resources.
         IDisposable disposable = this.progression as IDisposable;
         if (disposable != null)
         {
            disposable.Dispose();
         }
      }

      public void Execute()
      {
         this.innerTask.Execute();
      }

      public bool WaitForCompletion(int millisecondsTimeout = -1)
      {
         return this.innerTask.WaitForCompletion(millisecondsTimeout);
      }

      public void Cancel()
      {
         this.innerTask.Cancel();
      }
   }
}
