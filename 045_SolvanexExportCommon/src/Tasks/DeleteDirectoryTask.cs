/*
 * Deletes a directory and its whole contents as an export task, optionally only after a parent
 * task has completed. Execute blocks on the parent, deletes the directory if it exists, and
 * records Finished or Error through FinishTask. FinishTask is also used by Cancel; it keeps the
 * first terminal status, fills the progression and releases the completion event that
 * WaitForCompletion blocks on.
 */
using Solvanex.Export.Common.Exception;
using Solvanex.Export.Common.Log;
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Logger;
using System;
using System.IO;
using System.Threading;

namespace Solvanex.Export.Common.Tasks
{
   /// <summary>
   /// Represents a task which delete a directory.
   /// </summary>
   public class DeleteDirectoryTask : IExportTask
   {
      private readonly string directoryPath;
      private readonly IExportTask parentTask;
      /// <summary>
      /// Created unsignaled and set exactly once, by the first FinishTask call that reaches a
      /// terminal status.
      /// </summary>
      private readonly ManualResetEvent waitForCompletion;
      private readonly LandeZa.OpticsPro.DopCommon.Progression.Progression progression;

      /// <summary>
      /// An empty or null path is rejected; the parent is optional.
      /// </summary>
      public DeleteDirectoryTask(string directoryPath, IExportTask parentTask = null)
      {
         if (string.IsNullOrEmpty(directoryPath))
         {
            throw new System.ArgumentNullException("directoryPath");
         }

         this.directoryPath = directoryPath;
         this.parentTask = parentTask;
         this.waitForCompletion = new ManualResetEvent(false);
         
         this.progression = new LandeZa.OpticsPro.DopCommon.Progression.Progression()
         {
            Status = ProgressionStatus.Waiting,
            Maximum = 5,
         };
      }

      /// <see cref="IExportTask"/>
      public void Execute()
      {
         if (this.parentTask != null)
         {
            // Waits without a timeout and does not look at the parent's outcome, so deletion also
            // follows a failed or cancelled parent.
            this.parentTask.WaitForCompletion();
         }

         this.progression.Status = ProgressionStatus.Running;
         try
         {
            // A missing directory is not an error; the task still ends as Finished.
            if (Directory.Exists(this.directoryPath))
            {
               // Recursive delete removes files and subdirectories too.
               Directory.Delete(this.directoryPath, true);
            }

            this.FinishTask(ProgressionStatus.Finished);
         }
         catch (System.Exception ex)
         {
            // The failure is logged and also stored as the progression error, wrapped in an
            // ExportException.
            PelveNex.Logger.Extension.Log.Helper.Export().Error(ex, "Could not remove directory {0}", this.directoryPath);
            this.FinishTask(ProgressionStatus.Error, new ExportException(ex));
         }
      }

      public bool WaitForCompletion(int millisecondsTimeout = -1)
      {
         // With the default of -1 this blocks until the task finishes; a finite timeout returns
         // false if it runs out first.
         return this.waitForCompletion.WaitOne(millisecondsTimeout);
      }

      /// <see cref="IExportTask"/>
      public void Cancel()
      {
         this.FinishTask(ProgressionStatus.Cancelled);
      }

      /// <see cref="IExportTask"/>
      public IProgression Progression => this.progression;

      /// <see cref="IExportTask"/>
	   public ExportFeature Features => ExportFeature.None;

      private void FinishTask(ProgressionStatus status, System.Exception ex = null)
      {
         // The first terminal status wins, so a later Cancel cannot overwrite Finished or Error
         // and vice versa.
         if (this.progression.Status == ProgressionStatus.Finished
             || this.progression.Status == ProgressionStatus.Error
             || this.progression.Status == ProgressionStatus.Cancelled)
         {
            return;
         }

         if (ex != null)
         {
            this.progression.Error = ex;
         }

         // Progress never moves gradually; it jumps from its start value to Maximum when the task
         // ends in any status.
         this.progression.Current = this.progression.Maximum;
         this.progression.Status = status;
         this.waitForCompletion.Set();
      }
   }
}
