/*
 * Uploads one photo file through an upload client as an export task, optionally after a parent
 * task whose output it uploads. Execute first checks the parent, then starts the upload, relays
 * the client's byte progress into a progression scaled to a fixed weight, and blocks until the
 * upload ends. Every outcome goes through FinishTask, which keeps the first terminal status and
 * releases the completion event. Cancel stops a running upload and marks the task cancelled.
 */
using Solvanex.Export.Common.Exception;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Log;
using Solvanex.Export.Common.Progression;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Logger;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Solvanex.Export.Common.Tasks
{
   /// <summary>
   /// Exécute une tâche d'upload d'une photo dans un album d'un service en ligne donné.
   /// </summary>
   public class PhotoUploadTask : IExportTask
   {
      #region Constants

      /// <summary>
      /// Maximum of the progression and upper bound of the value computed from uploaded bytes.
      /// </summary>
      private const int ProgressionWeight = 25;
      /// <summary>
      /// Divisor used only for the logged size, in kilobytes.
      /// </summary>
      private const int OneKilobyte = 1024;

      #endregion

      #region Member Fields

      private readonly IExportItem exportItem;
      private readonly IPhotoUploadClient photoUploadClient;
      private readonly IPhotoUploadParameters photoUploadParameters;
      private readonly IExportTask parentTask;

      private readonly ManualResetEvent waitForCompletion;
      private readonly LandeZa.OpticsPro.DopCommon.Progression.Progression progression;
      /// <summary>
      /// Set once the upload has started; Cancel and the finally block rely on it being null before
      /// that point.
      /// </summary>
      private IPhotoUploadResult photoUploadResult;

      #endregion

      #region Constructors

      /// <summary>
      /// Initialise une nouvelle instance de la classe <see cref="PhotoUploadTask"/>.
      /// </summary>
      /// <param name="exportItem">
      /// Image à uploader.
      /// </param>
      /// <param name="photoUploadClient">
      /// Client à utiliser afin de réaliser l'upload.
      /// </param>
      /// <param name="photoUploadParameters">
      /// Paramètres de l'upload.
      /// </param>
      /// <param name="parentTask">
      /// Tâche parente.
      /// </param>
      /// <exception cref="ArgumentNullException">
      /// <paramref name="exportItem"/> == <c>null</c>.
      /// <paramref name="photoUploadClient"/> == <c>null</c>.
      /// <paramref name="photoUploadParameters"/> == <c>null</c>.
      /// </exception>
      public PhotoUploadTask(IExportItem exportItem,
                             IPhotoUploadClient photoUploadClient,
                             IPhotoUploadParameters photoUploadParameters,
                             IExportTask parentTask = null)
      {
         if (exportItem == null)
         {
            throw new System.ArgumentNullException("exportItem");
         }

         if (photoUploadClient == null)
         {
            throw new System.ArgumentNullException("photoUploadClient");
         }

         if (photoUploadParameters == null)
         {
            throw new System.ArgumentNullException("photoUploadParameters");
         }

         this.exportItem = exportItem;
         this.photoUploadClient = photoUploadClient;
         this.photoUploadParameters = photoUploadParameters;
         this.parentTask = parentTask;

         this.waitForCompletion = new ManualResetEvent(false);

         this.progression = new LandeZa.OpticsPro.DopCommon.Progression.Progression()
         {
            Status = ProgressionStatus.Waiting,
            Maximum = ProgressionWeight,
         };
      }

      #endregion

      #region IExportTask Members

      /// <summary>
      /// <inheritdoc />
      /// </summary>
	   public IProgression Progression => this.progression;

	   /// <summary>
      /// <inheritdoc />
      /// </summary>
	   public ExportFeature Features => ExportFeature.None;

	   /// <summary>
      /// <inheritdoc />
      /// </summary>
      public void Execute()
      {
         // Attend d'abord le bon déroulement de la tâche parente.
         if (!this.WaitForParentCompletion() || this.progression.Status == ProgressionStatus.Cancelled)
         {
            // Also skips tasks cancelled before they started; a failed parent has already been
            // recorded by WaitForParentCompletion.
            return;
         }

         this.progression.Status = ProgressionStatus.Running;
         try
         {
            var filePath = this.photoUploadParameters.FilePath;

            if (File.Exists(filePath))
            {
               // Integer division truncates the size, so 2,560,000 bytes log as 2500 KB and a
               // 1,000-byte file as 0 KB.
               PelveNex.Logger.Extension.Log.Helper.Export().Debug("Upload file {0} (size: {1}KB)", this.photoUploadParameters.FilePath, new FileInfo(this.photoUploadParameters.FilePath).Length / OneKilobyte);
            }

            this.photoUploadResult = this.photoUploadClient.UploadPhotoAsync(this.photoUploadParameters);
            // The handler is attached to the result returned by the client and removed again in
            // the finally block.
            this.photoUploadResult.UploadProgressChanged += this.OnUploadProgressChanged;
            // Blocks this thread until the upload ends; a failure or cancellation surfaces as an
            // exception here.
            this.photoUploadResult.Wait();

            this.FinishTask(ProgressionStatus.Finished);
         }
         catch (System.Exception ex)
         {
            AggregateException aggregateException = ex as AggregateException;
            if (aggregateException != null)
            {
               // Task waits wrap failures in an AggregateException; the base exception is the
               // underlying cause reported to the user.
               ex = aggregateException.GetBaseException();
            }

            // The error is wrapped with the item's name and source path. If Cancel already set
            // Cancelled, this Error is ignored by FinishTask.
            this.FinishTask(ProgressionStatus.Error, new ExportException(ex, this.exportItem.Name, this.exportItem.SourcePath));
         }
         finally
         {
            if (this.photoUploadResult != null)
            {
               this.photoUploadResult.UploadProgressChanged -= this.OnUploadProgressChanged;
            }
         }
      }

      public bool WaitForCompletion(int millisecondsTimeout = -1)
      {
         return this.waitForCompletion.WaitOne(millisecondsTimeout);
      }

      /// <summary>
      /// <inheritdoc />
      /// </summary>
      public void Cancel()
      {
         // The upload is stopped before the status changes; if no upload has started, only the
         // status is set.
         if (this.photoUploadResult != null)
         {
            this.photoUploadResult.Cancel();
         }

         this.FinishTask(ProgressionStatus.Cancelled);
      }

      #endregion

      #region Internal Methods

      /// <summary>
      /// Attend le bon déroulement de la tâche parente.
      /// </summary>
      internal bool WaitForParentCompletion()
      {
         // Attend le bon déroulement de la tâche parente.
         if (this.parentTask != null)
         {
            // Waits without a timeout, then copies a failed, cancelled or erroneous parent outcome
            // into this task.
            this.parentTask.WaitForCompletion();
            // A parent that reports Finished but carries an error also stops this task, which then
            // ends as Finished with that error.
            if (this.parentTask.Progression.Status != ProgressionStatus.Finished || this.parentTask.Progression.Error != null)
            {
               this.FinishTask(this.parentTask.Progression.Status, this.parentTask.Progression.Error);
               return false;
            }
         }

         return true;
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Termine la tâche.
      /// </summary>
      private void FinishTask(ProgressionStatus status, System.Exception ex = null)
      {
         // Once Finished, Error or Cancelled is set, later calls change nothing, so the status of
         // whichever path finished first remains.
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

         // Any terminal status fills the bar to the full weight of 25.
         this.progression.Current = this.progression.Maximum;
         this.progression.Status = status;
         this.waitForCompletion.Set();
      }

      private void OnUploadProgressChanged(PhotoUploadProgressChangedEventArgs e)
      {
         // The sent fraction is scaled to 25, so 512 of 2048 bytes gives 6.25, and the result is
         // capped at 25. A total of zero gives Infinity, capped to 25, or NaN when nothing was
         // sent either.
         this.progression.Current = Math.Min((double)e.BytesSent / e.TotalBytesToSend * ProgressionWeight, ProgressionWeight);
      }

      #endregion
   }
}
