using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Progression;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.Logger;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopInputItemHandler : IDopInputItemHandler, ISharedModule
    {
        /// <summary>
        /// Ids come from a single sequence on "Items" that is shared by every instance and created
        /// only on first use.
        /// </summary>
        static readonly Lazy<DbSequenceIdHelper> InputItemSequenceIdHelper =
            new Lazy<DbSequenceIdHelper>(() => new DbSequenceIdHelper("Items"));
        private readonly IDopDatabaseService databaseService;
        private readonly Lazy<IPresetManager> lazyPresetManager;
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly DopFileSourceHandler dopFileSourceHandler;
        private readonly IThumbnailService thumbnailService;
        private readonly IItemSourceCheckingService sourceCheckingService;

        [ImportingConstructor]
        public DopInputItemHandler(
            [NotNull] IDopDatabaseService databaseService, 
            [NotNull] Lazy<IPresetManager> lazyPresetManager, 
            [NotNull] ICorrectionSettingsService correctionSettingsService, 
            [NotNull] IDopFileSourceHandler dopFileSourceHandler, 
            [NotNull] IThumbnailService thumbnailService, 
            [NotNull] IItemSourceCheckingService sourceCheckingService)
        {
            this.databaseService = databaseService;
            this.lazyPresetManager = lazyPresetManager;
            this.correctionSettingsService = correctionSettingsService;
            // The cast gives null if the injected handler is not a DopFileSourceHandler, and later
            // calls through this field would then fail.
            this.dopFileSourceHandler = dopFileSourceHandler as DopFileSourceHandler;
            this.thumbnailService = thumbnailService;
            this.sourceCheckingService = sourceCheckingService;
        }

        public void DeleteIfNotInProject(IDopInputItem item)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                var dopFileSource = item.Source as IDopFileSource;
                if (dopFileSource == null)
                {
                    return;
                }

                // A single item of this source that is in a project keeps the whole source and all
                // its items.
                if (dopFileSource.Items.OfType<EFDOPInputItem>().Any(i => i.ProjectItems.Any()))
                {
                    return;
                }

                // This runs under the write lock, so no project link can be added between the
                // check above and the delete.
                dopFileSourceHandler.DeleteSourceEntries(dopFileSource, true);
            }
        }

        /// <summary>
        /// Fixes the Source of DopInputItem to use the new Folder. Needed after fixing folder names
        /// </summary>
        /// <param name="dopInputItem"></param>
        /// <param name="newPath"></param>
        /// <returns>
        /// New DopInputItem of the specified dopInputItem. The new DopInputItem has had its source updated
        /// to use the new folder before being returned
        /// </returns>
        public IEnumerable<IDopItem> FixItemPath(IDopInputItem dopInputItem, string newPath)
        {
            var newItems = new List<IDopItem>();
            try
            {
                // Every folder along the new directory path is created, or looked up, before the
                // source is moved into it.
                var newParentFolderId = DopFolderHandler.Instance.CreateFullPath(Path.GetDirectoryName(newPath), null).Id;
                var previousSource = dopInputItem.Source as IDopFileSource;

                var updatedItems = UpdateItemSource(newPath, previousSource, newParentFolderId);
                // The old source's entries are deleted only once UpdateItemSource has left it with
                // no input items. If any item stays behind, the source is kept.
                if (previousSource != null && previousSource.Items.OfType<EFDOPInputItem>().Any() == false)
                {
                    dopFileSourceHandler.DeleteSourceEntries(previousSource, false);
                }
                newItems.AddRange(updatedItems);
                
                // This is reached only if every step above succeeded. Any exception is logged and
                // the items gathered so far are returned, so a caller can get an empty list back.
                databaseService.SaveDatabase();
            }
            catch (Exception e)
            {
                Log.Helper.DataModels().Error("FixItemPath has encountered an exception:\n{0}", e.Message);
            }
            return newItems;
        }
        /// <summary>
        /// Relinks the item as the overload above does, reporting on the given progression (when
        /// it is one the program can move) and refreshing the project the item was opened from,
        /// so that it shows the relinked items.
        /// </summary>
        public IEnumerable<IDopItem> FixItemPath(IDopInputItem dopInputItem, string newPath, IDopProjectList containingProject, IProgression progression)
        {
            var settableProgression = progression as DopCommon.Progression.Progression;
            if (settableProgression != null)
            {
                settableProgression.Status = ProgressionStatus.Running;
            }

            var newItems = FixItemPath(dopInputItem, newPath);
            if (containingProject != null)
            {
                containingProject.RefreshItems();
            }

            if (settableProgression != null)
            {
                settableProgression.Current = settableProgression.Maximum;
                settableProgression.Status = ProgressionStatus.Finished;
            }
            return newItems;
        }

        public IEnumerable<IDopItem> FindAllDopInputItemsForSource([NotNull] IDopSource dopSource)
        {
            try
            {
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    var items = dopSource.Items.OfType<EFDOPInputItem>().ToArray();

                    // When the source has no input items yet, a default item is created under this
                    // write lock. A caller may therefore get back an item it did not have before.
                    return !items.Any() ? CreateItem(dopSource).ToArray() as IEnumerable<IDopItem> : items;
                }
            }
            catch (Exception ex)
            {
                Log.Helper.DataModels().Error(ex, () => string.Format("Error in FindAllDopInputItemsForSource"));
                // The error is logged and an empty list is returned instead of the exception being
                // thrown.
                return new List<IDopItem>();
            }
        }

        public IEnumerable<IDopInputItem> GetItemSiblings(IDopInputItem item, bool excludeItem)
        {
            if (item != null)
            {
                using (DOPDB.Instance.Lock())
                {
                    // The query is run while the lock is held. Siblings are those with the same
                    // StoreSource id, oldest first, and the item itself is left out when
                    // excludeItem is true.
                    return
                        (from inputItem in DOPDB.EDMContext.Items.OfType<EFDOPInputItem>()
                        where inputItem.StoreSource.Id == ((EFDOPInputItem)item).StoreSource.Id &&
                              (excludeItem == false || inputItem.Id != ((EFDOPInputItem)item).Id)
                        orderby inputItem.CreationDate
                        select inputItem).ToList();
                }
            }
            // A null item gives null, not an empty sequence.
            return null;
        }

        #region Private methods
        
        internal static long IncrementLastItemId()
        {
            return InputItemSequenceIdHelper.Value.GetNext();
        }

        /// <summary>
        /// The new Source will be used for the items given in oldItems
        /// </summary>
        /// <param name="newPath"></param>
        /// <param name="previousSource"></param>
        /// <param name="newparentFolderId"></param>
        /// <returns>
        /// However many items were given in the oldItems
        /// </returns>
        /// <remarks>
        /// If the newPath doesn't exist, a copy of the previousSource is used. 
        /// 
        /// If the newpath does exist:
        ///     If the source at newPath isn't modified and has no items in projects, that source will be used.
        ///     If the source at newPath isn't modified and has items in projects, a copy of the previousSource is used.
        ///     If the source at newPath is modified, a copy of the previousSource is used.
        /// </remarks>
        internal IEnumerable<IDopItem> UpdateItemSource(string newPath, IDopFileSource previousSource, long newparentFolderId)
        {
            var oldItems = previousSource.Items.OfType<EFDOPInputItem>().OrderBy(e => e.CreationDate).ToList();
            var newSource = dopFileSourceHandler.Find(newPath);
            var sourceExists = newSource != null;
            var removeSourceItem = false;
            if (sourceExists)
            {
                // An existing source at the new path is reused only when it is unmodified and none
                // of its items are in a project. Otherwise removeSourceItem stays false and
                // nothing of it is removed.
                removeSourceItem = !newSource.IsModified && !newSource.HasItemsInProjects;
            }
            else
            {
                newSource = dopFileSourceHandler.GetSource(newPath, newparentFolderId, true, false);
                // A null source means the new file could not be reached. An empty list is returned
                // and no items are moved.
                if (newSource == null) return new List<IDopItem>(); //cannot get access to the new source file
            }

            // The source found or created above is saved before items are reassigned to it.
            databaseService.SaveDatabase();
            Log.Helper.DataModels().Debug("sourceExists: {0}, sourceToUse: {1}, removeSourceItem: {2}, sourceToDelete: {3}",
                                                     sourceExists, newSource.FullPath,
                                                     removeSourceItem, previousSource.FullPath);

            //Remove unused item
            if (removeSourceItem)
            {
                // Only the earliest-created old item is passed for removal here, and
                // oldItems.First() throws if the previous source has no input items.
                dopFileSourceHandler.RemoveItemFromSource(newSource, oldItems.First());
            }
            // Reassign all items from the Source that is going to be deleted
            foreach (var oldItem in oldItems)
            {
                // Each old item is attached to the new source, so once this loop ends the previous
                // source holds no input items and FixItemPath will delete its entries.
                dopFileSourceHandler.AddVirtualCopyToSource(newSource, oldItem, true);
            }
            return oldItems;
        }

        private IEnumerable<IDopItem> CreateItem(IDopSource dopSource)
        {
            if (dopSource == null)
            {
                Log.Helper.DataModels().Error(string.Format("CreateItem should not be called with null source"));
                return null;
            }

            using (DOPDB.Instance.Lock(DbLockMode.UpgradableRead))
            {

                Log.Helper.DataModels().Debug(string.Format("Creating new inputitem with associated source: {0}", dopSource.Name));
                // The Uuid is an upper-case GUID string, and both dates are set to the same UTC
                // moment when the item is created.
                EFDOPInputItem item = new EFDOPInputItem(thumbnailService)
                                          {
                                              Id = IncrementLastItemId(),
                                              CreationDate = DateTime.UtcNow,
                                              ModificationDate = DateTime.UtcNow,
                                              Name = dopSource.Name,
                                              Uuid = Guid.NewGuid().ToString().ToUpper(),
                                          };

                try
                {
                    dopSource.AddItem(item);
                    DOPDB.EDMContext.Items.AddObject(item);
                    Log.Helper.DataModels().Debug("Created inputitem with name: {0}, id: {1}", item.Name, item.Id);
                }
                catch (Exception)
                {
                    // If adding the item fails, null is returned and no settings are applied. The
                    // id has already been taken from the sequence and is not returned to it.
                    return null;
                }

                SetItemSettings(item, dopSource);

                // This returns every input item of the source, not only the one just created.
                return dopSource.Items.OfType<EFDOPInputItem>();
            }
        }

        private void SetItemSettings(IDopItem item, IDopSource source)
        {
            var preset = lazyPresetManager.Value.GetDefaultPresetFromMetadata(source as IDopMetadataHolder);
            // Notifications are turned off so that applying the preset does not mark the item as
            // modified by the user. The finally block always turns them back on.
            ((CorrectionSettings)item.Settings).DisableUserModifiedNotification();
            try
            {
                ((CorrectionSettings)item.Settings).AppliedPresetDisplayName = preset.DisplayName;
                ((CorrectionSettings)item.Settings).AppliedPresetUniqueName = preset.UniqueName;

                correctionSettingsService.ApplyCorrectionSettings(preset.
                                                                      CorrectionSettings,
                                                                  ((CorrectionSettings)item.Settings).
                                                                      Base, true);

                var temp = correctionSettingsService.GetParameters(((CorrectionSettings)item.Settings).Base);

                // The settings are checked twice, first for compatibility with preset application
                // and then for compatibility with an unknown camera.
                correctionSettingsService.ValidateSettings(temp, item,
                                                           (ValidatorCompatibility)
                                                           ValidatorCompatibility.WhenApplyingInitialPreset);
                correctionSettingsService.ValidateSettings(temp, item,
                                                           (ValidatorCompatibility)ValidatorCompatibility.WhenLoadingItem);
            }
            finally
            {
                // now reset pretendToBeUnmodified from true to false in the correctionSettings
                ((CorrectionSettings)item.Settings).EnableUserModifiedNotification();
            }
        }
        #endregion
    }
}
