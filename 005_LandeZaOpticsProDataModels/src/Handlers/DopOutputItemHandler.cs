/*
 * Records processed output files in the database and reports recent processing durations.
 * CreateOutputForInput checks that the processing item wraps an input item, gets a file source for
 * the output path from CreateOutputSource, then, under the database write lock, has
 * CreateOutputItem build the output item and attach it to that input item before the database is
 * saved. GetLastOutputItemsProcessDuration reads through its own untracked context. It splits the
 * newest output items that have image-size metadata into raw and non-raw queues of duration and
 * size pairs.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

#endregion

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    public class DopOutputItemHandler
    {
        #region Static fields

        private static readonly IDopDatabaseService DatabaseService =
            Services.Helper.ServiceLocator().GetService<IDopDatabaseService>();

        private static readonly DopFileSourceHandler FileSourceHandler =
            Services.Helper.ServiceLocator().GetModule<IDopFileSourceHandler>() as DopFileSourceHandler;

        private static readonly IThumbnailService ThumbnailService =
            Services.Helper.ServiceLocator().GetModule<IThumbnailService>();

        #endregion

        #region methods

        public static IDopOutputItem CreateOutputForInput(IDopProcessingItem processingItem,
            IFileOutputSettings outputSettings, string filePath)
        {
            // Starts as null so that a concurrency conflict raised before CreateOutputItem returns
            // makes the method return null; a conflict raised later, during the save, still
            // returns the built item.
            EFDOPOutputItem outputItem = null;

            try
            {
                // This ArgumentException, and the NullReferenceException below, are not caught by
                // the concurrency handler and reach the caller.
                if (!(processingItem.Item is IDopInputItem))
                {
                    throw new ArgumentException("processingItem.DopItem must be a IDopInputItem");
                }

                // create a file source for the generated file
                IDopFileSource outputSource = CreateOutputSource(filePath);
                if (outputSource == null)
                {
                    throw new NullReferenceException("Generated output source is null");
                }

                // The finally block runs inside the write lock, so the save happens even if
                // CreateOutputItem throws, before the lock is released.
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    try
                    {
                        // get outputItem
                        outputItem = CreateOutputItem(processingItem, outputSettings, filePath, outputSource);

                        if (outputItem.Source == null)
                        {
                            Log.Helper.DataModels().Error("outputitem: " + outputItem.Name +
                                                          "has no source");
                        }
                    }
                    finally
                    {
                        // whatever happens, check for changes once db is released
                        DatabaseService.SaveDatabase();
                    }
                }
            }
            catch (OptimisticConcurrencyException)
            {
                // On a conflict, the Sources set is reloaded with store values overwriting local
                // ones, and the exception is swallowed.
                DOPDB.EDMContext.Refresh(RefreshMode.StoreWins, DOPDB.EDMContext.Sources);
            }

            return outputItem;
        }

        public static void GetLastOutputItemsProcessDuration(int numberOfItems, out Queue<Tuple<TimeSpan, long>> rawStats,
            out Queue<Tuple<TimeSpan, long>> rgbStats)
        {
            rawStats = null;
            rgbStats = null;

            // A count of zero or less leaves both out parameters null rather than empty queues, so
            // callers must handle null.
            if (numberOfItems <= 0)
            {
                return;
            }

            using (OpticsProDBEntities context = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
            {
                // A separate context, disposed at the end of the using block, is used without
                // proxies or change tracking, so the shared EDMContext is not touched.
                context.ContextOptions.ProxyCreationEnabled = false;
                context.Items.MergeOption = MergeOption.NoTracking;

                // keep only those with metadata
                IEnumerable<EFDOPOutputItem> outputItems = context.Items.OfType<EFDOPOutputItem>().OrderByDescending(o => o.Id).Take(numberOfItems).Where(HasItemImageSize).ToArray();

                // Take runs before the HasItemImageSize filter, so asking for 10 items where 3
                // lack metadata yields 7 tuples across the two queues. The cast to
                // EFDOPSingleSource relies on that filter. Each queue is ordered by ascending
                // duration.
                rawStats =
                    new Queue<Tuple<TimeSpan, long>>(
                        outputItems.Where(o => ((EFDOPSingleSource)o.StoreInputItem.StoreSource).StoreMetadata.IsRaw).Select(
                            e => new Tuple<TimeSpan, long>(e.ProcessingDuration, ((IDopMetadataHolder)e.InputItem.Source).Metadata.ImageSize.Value)).OrderBy(
                                t => t.Item1));
                rgbStats =
                    new Queue<Tuple<TimeSpan, long>>(
                        outputItems.Where(o => !((EFDOPSingleSource)o.StoreInputItem.StoreSource).StoreMetadata.IsRaw).Select(
                            e => new Tuple<TimeSpan, long>(e.ProcessingDuration, ((IDopMetadataHolder)e.InputItem.Source).Metadata.ImageSize.Value)).OrderBy(
                                t => t.Item1));
            }
        }

        /// <summary>
        /// The conditions are short-circuited in order, so each null check guards the dereference
        /// after it. Items with a zero duration or no image size are excluded.
        /// </summary>
        private static bool HasItemImageSize(EFDOPOutputItem item)
        {
            return item.StoreProcessingDuration > 0 && 
                item.StoreInputItem != null && 
                ((item.StoreInputItem.StoreSource as EFDOPSingleSource) != null) &&
                ((item.StoreInputItem.StoreSource as EFDOPSingleSource).StoreMetadata != null) &&
                ((item.StoreInputItem.StoreSource as EFDOPSingleSource).StoreMetadata.ImageSize.HasValue); 
        }


        /// <summary>
        /// Called only from CreateOutputForInput while the write lock is held. The new item starts
        /// in ProcessWaiting with no rotation, gets an upper-case GUID string, copies the elapsed
        /// duration from the processing item and takes its id from
        /// DopInputItemHandler.IncrementLastItemId. The source cast requires an EFDOPFileSource.
        /// </summary>
        private static EFDOPOutputItem CreateOutputItem(IDopProcessingItem processingItem,
            IFileOutputSettings outputSettings, string outputPath, IDopFileSource source)
        {
            // Run: getting all last id to generate composite id, max + 1 
            EFDOPOutputItem outputItem = new EFDOPOutputItem(ThumbnailService)
            {
                Id = DopInputItemHandler.IncrementLastItemId(),
                CreationDate = DateTime.UtcNow,
                ModificationDate = DateTime.UtcNow,
                Name = Path.GetFileName(outputPath),
                ProcessingStatus = BatchStatus.ProcessWaiting,
                Uuid = Guid.NewGuid().ToString().ToUpper(),
                Rotation = ImageRotation.Clockwise0,
                Format = outputSettings,
                ProcessingDuration = processingItem.Durations.ElapsedDuration,
                StoreSource = (EFDOPFileSource) source
            };

            ((IDopInputItem)processingItem.Item).AddOutputItem(outputItem);

            Log.Helper.DataModels().Debug("Created and added outputitem with name: {0}, id: {1}", outputItem.Name,
                outputItem.Id);

            return outputItem;
        }

        /// <summary>
        /// The folder for the output's directory comes from DopFolderHandler.CreateFullPath, and
        /// its id is passed with the file path to the file source handler. A null result is logged
        /// here and turned into an exception by the caller.
        /// </summary>
        private static EFDOPFileSource CreateOutputSource(string outputPath)
        {
            Log.Helper.DataModels().Info("CreateOutputSource: " + outputPath);

            EFDOPFileSource outSource = FileSourceHandler.GetSource(outputPath,
                DopFolderHandler.Instance.CreateFullPath(Path.GetDirectoryName(outputPath), null).Id, false, true);

            if (outSource != null)
            {
                Log.Helper.DataModels().Info("CreateOutputSource: " + outputPath + "got Id: " + outSource.Id);
                return outSource;
            }

            Log.Helper.DataModels().Error("null outSource in DopOutputItemHandler.CreateOutputSource");
            return null;
        }

        #endregion
    }
}
