/*
 * Builds the task graph that uploads the images of a photo-upload export session. When the session
 * exports originals, each source file gets its own upload task and all of them run in one
 * sequential batch. Otherwise every image is first processed into a fresh temporary folder,
 * uploaded from there once its processing task is done, and the folder is deleted after the whole
 * upload batch completes. Each item's progression is registered with the export status service,
 * and the resulting composite is wrapped with a progression built from the batch progression.
 */
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.Tasks;
using Solvanex.Export.Common.Progression;
using Solvanex.Export.Common.Upload;
using PelveNex.DopCor.OutputSettings;
using PelveNex.Extensions;
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using LandeZa.OpticsPro.Interfaces.Helpers;

namespace Solvanex.Export.Common.Tasks
{
   public class PhotoUploadTaskFactory : IExportTaskFactory
   {
      private readonly IExportStatusService exportStatusService;
      private readonly IProcessingService processingService;
      private readonly IPhotoUploadClientFactory<IPhotoUploadClient> photoUploadClientFactory;
      private readonly IPhotoUploadInfosFactory photoUploadInfosFactory;
      private readonly INoiseCorrectionHelper noiseCorrectionHelper;

      /// <summary>
      /// All five dependencies are required; any null one throws ArgumentNullException.
      /// </summary>
      public PhotoUploadTaskFactory(IExportStatusService exportStatusService,
         IProcessingService processingService,
         INoiseCorrectionHelper noiseCorrectionHelper,
         IPhotoUploadClientFactory<IPhotoUploadClient> photoUploadClientFactory,
         IPhotoUploadInfosFactory photoUploadInfosFactory)
      {
         if (exportStatusService == null)
         {
            throw new ArgumentNullException("exportStatusService");
         }

         if (processingService == null)
         {
            throw new ArgumentNullException("processingService");
         }

         if (noiseCorrectionHelper == null)
         {
            throw new ArgumentNullException("noiseCorrectionHelper");
         }

         if (photoUploadClientFactory == null)
         {
            throw new ArgumentNullException("photoUploadClientFactory");
         }

         if (photoUploadInfosFactory == null)
         {
            throw new ArgumentNullException("photoUploadInfosFactory");
         }

         this.exportStatusService = exportStatusService;
         this.processingService = processingService;
         this.photoUploadClientFactory = photoUploadClientFactory;
         this.photoUploadInfosFactory = photoUploadInfosFactory;
         this.noiseCorrectionHelper = noiseCorrectionHelper;
      }

      #region IExportTaskFactory Members

      /// <summary>
      /// <inheritdoc />
      /// </summary>
      public bool IsHighestPriorityTask => false; // Share task

      /// <summary>
      /// <inheritdoc />
      /// </summary>
      public IExportTask Create(IExportSession exportSession)
      {
         if (exportSession == null)
         {
            throw new ArgumentNullException("exportSession");
         }

         // Only photo-upload sessions are accepted; any other session type fails this cast with
         // InvalidCastException.
         IPhotoUploadExportSession session = (IPhotoUploadExportSession)exportSession;
         if (!session.ExportOriginalImages)
         {
            return this.CreateTaskWithProcessing(session);
         }
         else
         {
            return this.CreateTaskWithoutProcessing(session);
         }
      }

      #endregion

      #region Private Methods

      private IExportTask CreateTaskWithoutProcessing(IPhotoUploadExportSession session)
      {
         // Collects the upload tasks that the batch runs in order.
         IList<IExportTask> context = new List<IExportTask>();

         // Items without a source path are skipped and get neither a task nor a registered
         // progression.
         var exportItems = session
                              .ExportItems
                              .Where(x => !string.IsNullOrEmpty(x.SourcePath));

         // One client is created per session and shared by all upload tasks.
         IPhotoUploadClient photoShareClient = this.photoUploadClientFactory.Create();

         // Each item is cast to IPhotoUploadExportItem, which throws InvalidCastException for any
         // other kind of item.
         foreach (IPhotoUploadExportItem item in exportItems)
         {
            // Raw file cannot be export
            if (item.IsRaw)
            {
               // Thrown in the middle of the loop, so items seen earlier have already had their
               // progressions registered.
               throw new NotSupportedException("PhotoUpload doesn't support raw files");
            }

            // No parent task: the upload reads the source file directly.
            IExportTask uploadTask = new PhotoUploadTask(item,
                                                   photoShareClient,
                                                   this.photoUploadInfosFactory.Create(item.SourcePath, session));
            context.Add(uploadTask);

            this.exportStatusService.GetController(item)
                                    .RegisterExportProgression(uploadTask.Progression);
         }

         // When every item was filtered out, no task is built and Create returns null.
         if (!context.IsEmpty())
         {
            IExportTask batch = new BatchTask(context);

            // Both casts depend on the BatchTask's default progression implementing
            // ITimedProgression and IMultipleProgression.
            IProgression progression = new PhotoUploadProgression((ITimedProgression)batch.Progression, (IMultipleProgression)batch.Progression);
            return new DecoratorTask(batch, progression);
         }

         return null;
      }

      private IExportTask CreateTaskWithProcessing(IPhotoUploadExportSession session)
      {
         // Note: if two images with same name exist in different folder
         // and destination path is the system temporary path,
         // uniqueness in temporary folder of pictures will only ensures by sub directory
         string outputFullPath = Path.Combine(Path.GetTempPath(), "OpticsPro.PhotoUploadExport_" + Path.GetRandomFileName());
         // The session settings are cloned, so redirecting the destination does not change the
         // session itself.
         IFileOutputSettings outputSettings = (IFileOutputSettings)session.OutputSettings.Clone();
         outputSettings.DestinationIsOriginalFolder = false;
         // Every processed image goes to one new folder under the system temp path, named with a
         // random suffix.
         outputSettings.DestinationFolder = outputFullPath;

         var settingsById = this.CreateOutputSettings(session, outputSettings);

         IList<IExportTask> processingTasks = new List<IExportTask>();
         IList<IExportTask> uploadTasks = new List<IExportTask>();
         IPhotoUploadClient photoShareClient = this.photoUploadClientFactory.Create();

         foreach (var item in settingsById)
         {
            // One processing task per item, writing to the path prepared in CreateOutputSettings.
            IExportTask processingTask = new ProcessingTask(item.Item1,
                                                      item.Item2,
                                                      this.processingService,
            noiseCorrectionHelper);

            // The processing task is the parent, so this upload waits for it and is skipped if
            // processing fails; it uploads the processed output path rather than the source.
            IExportTask uploadTask = new PhotoUploadTask(item.Item1,
                                                   photoShareClient,
                                                   this.photoUploadInfosFactory.Create(item.Item2.FullOutputPath, session),
                                                   processingTask);

            processingTasks.Add(processingTask);
            uploadTasks.Add(uploadTask);

            // Each item reports a single progression made of its processing progression followed
            // by its upload progression.
            this.exportStatusService.GetController(item.Item1)
                                    .RegisterExportProgression(new MultipleProgression(new[] { processingTask.Progression,
                                                                                              uploadTask.Progression }));
         }

         // No items with a source path means no task and a null result.
         if (!settingsById.IsEmpty())
         {
            IExportTask parallelsTasks = new ParallelTask(processingTasks);
            // Uploads run one by one; each one blocks on its own processing parent before
            // starting.
            IExportTask batchTask = new BatchTask(uploadTasks);
            // The temp folder is deleted only after the upload batch has completed.
            IExportTask deleteTask = new DeleteDirectoryTask(outputFullPath, batchTask);

            IExportTask context = new ParallelTask(parallelsTasks,
                                                   batchTask,
                                                   deleteTask);

            // Time comes from the overall composite, while the per-task progress comes from the
            // upload batch.
            IProgression progression = new PhotoUploadProgression((ITimedProgression)context.Progression, (IMultipleProgression)batchTask.Progression);
            return new DecoratorTask(context, progression);
         }

         return null;
      }

      /// <summary>
      /// Returns each item with its own settings clone and a unique full output path, in session
      /// order.
      /// </summary>
      private IEnumerable<Tuple<IExportItem, IFileOutputSettings>> CreateOutputSettings(IPhotoUploadExportSession session, IFileOutputSettings sessionOutputSettings)
      {
         // Paths chosen so far in this loop, passed on so the next path is picked with them in
         // view.
         List<string> outputPaths = new List<string>();
         IList<Tuple<IExportItem, IFileOutputSettings>> list = new List<Tuple<IExportItem, IFileOutputSettings>>();

         var exportItems = session
                              .ExportItems
                              .Where(x => !string.IsNullOrEmpty(x.SourcePath));
         foreach (IPhotoUploadExportItem item in exportItems)
         {
            IFileOutputSettings outputSettings = (IFileOutputSettings)sessionOutputSettings.Clone();

            if (item.IsVirtualCopy)
            {
               outputSettings.UseVirtualCopySuffix = true;
               // The virtual copy index is written with the invariant culture, so it has no
               // culture-specific digits or separators.
               outputSettings.SuffixForSnaphot = item.VirtualCopyIndex.ToString(CultureInfo.InvariantCulture);
            }

            IExportItem similarItem = item;
            // Compared against every session item, including those without a source path, using
            // case-sensitive names without extensions: IMG_1.CR2 and IMG_1.jpg set the flag for
            // both, but IMG_1 and img_1 do not.
            outputSettings.UseRawOrRgbSuffix = session
                                                  .ExportItems
                                                  .Where(x => x != similarItem)
                                                  .Any(x => Path.GetFileNameWithoutExtension(x.Name) == Path.GetFileNameWithoutExtension(similarItem.Name));

            if (outputSettings.UseRawOrRgbSuffix)
            {
               // When names clash, only the raw-derived output gets the extra _raw suffix; the
               // other keeps its name.
               outputSettings.RawSuffix = "_raw";
               outputSettings.RgbSuffix = "";
            }

            // The unique path is computed from the source path, the suffix settings and the paths
            // already taken.
            string outputPath = session.ExportOriginalImages ? item.SourcePath : ImageSaver.GetUniqueOutputFilePath(item.SourcePath, outputSettings, outputPaths);
            outputSettings.FullOutputPath = outputPath;

            outputPaths.Add(outputPath);

            list.Add(Tuple.Create((IExportItem)item, outputSettings));
         }

         return list;
      }

      #endregion
   }
}
