/*
 * Runs a fixed list of export tasks one after another as a single task. Execute starts each inner
 * task, blocks until it finishes, then moves on, and stops early once the batch progression
 * reports a finished, cancelled or error status. The index of the task being run is kept so that
 * WaitForCompletion waits only on that task and the ones after it. Cancel is passed to every inner
 * task.
 */
using LandeZa.OpticsPro.DopCommon.Extensions;
using Solvanex.Export.Common.Progression;
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces.Progression;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvanex.Export.Common.Tasks
{
   public class BatchTask : IExportTask
   {
      /// <summary>
      /// Snapshot of the constructor argument, never empty and without null entries; its order is
      /// the execution order.
      /// </summary>
      private readonly IExportTask[] tasks;
      /// <summary>
      /// Index of the inner task most recently started by Execute; stays 0 until Execute runs, so a
      /// wait before execution covers every task.
      /// </summary>
      private int currentTaskIndex;

      #region Constructors

      public BatchTask(params IExportTask[] tasks) :
         this(null,
              (IEnumerable<IExportTask>)tasks)
      {
      }

      public BatchTask(IProgression progression, params IExportTask[] tasks) :
         this(progression,
              (IEnumerable<IExportTask>)tasks)
      {
      }

      public BatchTask(IEnumerable<IExportTask> tasks) :
         this(null,
              tasks)
      {
      }

      /// <summary>
      /// The other three constructors end here; a null progression means one is built from the
      /// inner tasks.
      /// </summary>
      public BatchTask(IProgression progression, IEnumerable<IExportTask> tasks)
      {
         if (tasks.IsNullOrEmpty())
         {
            throw new ArgumentNullException("tasks");
         }

         // The sequence is materialized once so that the null check, the progression, the features
         // and execution all see the same tasks.
         this.tasks = tasks.ToArray();
         if (this.tasks.Contains(null))
         {
            throw new ArgumentNullException("tasks", "An inner task cannot be null.");
         }

         IProgression progressionToAssign = progression;
         if (progression == null)
         {
            // The default progression combines each inner task's progression, in the same order as
            // the tasks.
            progressionToAssign = new MultipleProgression(this.tasks.Select(t => t.Progression));
         }

         this.Progression = progressionToAssign;
         // Aggregate cannot meet an empty sequence here because the constructor already rejected
         // one. The flags are OR-ed, so inner tasks reporting A and B give A | B.
         this.Features = this.tasks.Select(t => t.Features).Aggregate((x, y) => x | y);
      }

      #endregion

      #region IExportTask Members

      /// <summary>
      /// <inheritdoc />
      /// </summary>
      public IProgression Progression { get; private set; }

      /// <summary>
      /// <inheritdoc />
      /// </summary>
      public void Execute()
      {
         for (int index = 0; index < this.tasks.Length; index++)
         {
            // Checked before each task, so a batch whose progression is already terminal, for
            // example after Cancel, starts no further tasks.
            if (this.IsCompleted())
            {
               break;
            }

            // Set before Execute so that a concurrent WaitForCompletion already includes the task
            // now starting.
            this.currentTaskIndex = index;
            IExportTask currentTask = this.tasks[index];
            currentTask.Execute();

            // Inner Execute may return before the work ends; waiting here keeps the tasks strictly
            // sequential.
            currentTask.WaitForCompletion();
         }
      }

      /// <summary>
      /// <inheritdoc />
      /// </summary>
      public void Cancel()
      {
         // Inner tasks are cancelled from last to first.
         foreach (IExportTask decoratedTask in Enumerable.Reverse(this.tasks))
         {
            decoratedTask.Cancel();
         }
      }

      public bool WaitForCompletion(int millisecondsTimeout = -1)
      {
         bool waitResult = true;
         if (!this.IsCompleted())
         {
            // Waits only for the tasks that have not be executed yet.
            for (int i = this.currentTaskIndex; i < this.tasks.Length; i++)
            {
               // The timeout applies to each remaining task in turn, so three pending tasks with
               // 1000 ms each may block up to 3000 ms. The non-short-circuit &= still waits on
               // every task after a false result.
               waitResult &= this.tasks[i].WaitForCompletion(millisecondsTimeout);
            }
         }

         return waitResult;
      }

      /// <summary>
      /// <inheritdoc />
      /// </summary>
      public ExportFeature Features { get; private set; }

      #endregion

      #region Private Methods

      /// <summary>
      /// Reads the batch progression, which is either the supplied one or the combined one built in
      /// the constructor.
      /// </summary>
      private bool IsCompleted()
      {
         return this.Progression.Status == ProgressionStatus.Finished
                || this.Progression.Status == ProgressionStatus.Cancelled
                || this.Progression.Status == ProgressionStatus.Error;
      }

      #endregion
   }
}
