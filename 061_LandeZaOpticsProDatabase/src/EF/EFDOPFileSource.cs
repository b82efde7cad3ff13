/*
 * Entity Framework entity for one image file in the catalogue database, adding file-specific
 * behaviour to the single-source base class. The services it needs are either passed in or,
 * through the parameterless constructor, resolved once from the service locator and shared by
 * every instance. Its disk path is rebuilt on demand by walking the ParentFolder chain up to the
 * volume, refreshing volume drive letters on the way; ChangeName and FullPath both rely on that.
 * SyncSidecar reconciles the items stored for this file with its sidecar under the database write
 * lock. It pairs items by GUID, updates older database items, creates items for new sidecar
 * entries with collision-free GUIDs, and writes the sidecar back when the two sides disagree or
 * when it was read as version 6.0.
 */
namespace LandeZa.OpticsPro.Database.EF
{
    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Sidecars;
    using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;
    using PelveNex.Profiles.Interfaces;
    using PostSharp.Patterns.Contracts;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the <see cref="EFDOPFileSource" />
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBModel", Name = "EFDOPFileSource")]
    [Serializable]
    [DataContractAttribute(IsReference = true)]
    public class EFDOPFileSource : EFDOPSingleSource, IDopFileSource
    {
        /// <summary>
        /// Defines the thumbnailService
        /// </summary>
        private readonly IThumbnailService thumbnailService;

        /// <summary>
        /// Defines the sidecarService
        /// </summary>
        private readonly ISidecarService sidecarService;

        /// <summary>
        /// Defines the itemsBuilder
        /// </summary>
        private readonly IDopItemBuilder itemsBuilder;

        /// <summary>
        /// Defines the correctionSettingsService
        /// </summary>
        private readonly ICorrectionSettingsService correctionSettingsService;

        /// <summary>
        /// Defines the volumeService
        /// </summary>
        private readonly IDopVolumeService volumeService;

        /// <summary>
        /// Defines the ThumbnailService
        /// </summary>
        private static readonly Lazy<IThumbnailService> ThumbnailService = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<IThumbnailService>(null);

        /// <summary>
        /// Defines the ProfilesManager
        /// </summary>
        private static readonly Lazy<IProfilesManager> ProfilesManager = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<IProfilesManager>(null);

        /// <summary>
        /// Defines the ProfilesDownloader
        /// </summary>
        private static readonly Lazy<IProfilesDownloader> ProfilesDownloader = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<IProfilesDownloader>(null);

        /// <summary>
        /// Defines the MetadataLoader
        /// </summary>
        private static readonly Lazy<IMetadataLoader> MetadataLoader = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<IMetadataLoader>(null);

        /// <summary>
        /// Defines the SidecarService
        /// </summary>
        private static readonly Lazy<ISidecarService> SidecarService = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<ISidecarService>(null);

        /// <summary>
        /// Defines the ItemsBuilder
        /// </summary>
        private static readonly Lazy<IDopItemBuilder> ItemsBuilder = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<IDopItemBuilder>(null);

        /// <summary>
        /// Defines the CorrectionSettingsService
        /// </summary>
        private static readonly Lazy<ICorrectionSettingsService> CorrectionSettingsService = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<ICorrectionSettingsService>(null);

        /// <summary>
        /// Defines the VolumeService
        /// </summary>
        private static readonly Lazy<IDopVolumeService> VolumeService = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetLazyModule<IDopVolumeService>(null);

        /// <summary>
        /// Defines the _FileModificationDate
        /// </summary>
        private Nullable<System.DateTime> _FileModificationDate;

        /// <summary>
        /// Defines the _FileSize
        /// </summary>
        private Nullable<long> _FileSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="EFDOPFileSource"/> class.
        /// </summary>
        public EFDOPFileSource()
            : this(ThumbnailService.Value, ProfilesManager.Value, ProfilesDownloader.Value, MetadataLoader.Value, SidecarService.Value, ItemsBuilder.Value, CorrectionSettingsService.Value, VolumeService.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EFDOPFileSource"/> class.
        /// </summary>
        /// <param name="thumbnailService">The thumbnailService<see cref="IThumbnailService"/></param>
        /// <param name="profilesManager">The profilesManager<see cref="IProfilesManager"/></param>
        /// <param name="profilesDownloader">The profilesDownloader<see cref="IProfilesDownloader"/></param>
        /// <param name="metadataLoader">The metadataLoader<see cref="IMetadataLoader"/></param>
        /// <param name="sidecarService">The sidecarService<see cref="ISidecarService"/></param>
        /// <param name="itemsBuilder">The itemsBuilder<see cref="IDopItemBuilder"/></param>
        /// <param name="correctionSettingsService">The correctionSettingsService<see cref="ICorrectionSettingsService"/></param>
        /// <param name="volumeService">The volumeService<see cref="IDopVolumeService"/></param>
        internal EFDOPFileSource([NotNull] IThumbnailService thumbnailService, [NotNull] IProfilesManager profilesManager, [NotNull] IProfilesDownloader profilesDownloader, [NotNull] IMetadataLoader metadataLoader, [NotNull] ISidecarService sidecarService, [NotNull] IDopItemBuilder itemsBuilder, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IDopVolumeService volumeService)
            : base(profilesManager, profilesDownloader, metadataLoader)
        {
            // The profile and metadata services go to the base class, and the rest are kept here;
            // the parameterless constructor feeds this one with the lazily resolved static
            // services, so the locator is only queried when the first instance is built.
            this.thumbnailService = thumbnailService;
            this.sidecarService = sidecarService;
            this.itemsBuilder = itemsBuilder;
            this.correctionSettingsService = correctionSettingsService;
            this.volumeService = volumeService;
        }

        /// <summary>
        /// Gets the extension of the file, if possible.
        /// </summary>
        /// <returns>File extension including the dot e.g. <i>.ORF</i> or <i>string.Empty</i></returns>
        public override string Extension
        {
            get
            {
                try
                {
                    // Path.GetExtension returns the dot and suffix, such as ".ORF" for
                    // "P1010001.ORF", an empty string when the name has no dot, and null when Name
                    // is null.
                    return Path.GetExtension(Name);
                }
                catch (Exception)
                {
                    // Catches names that Path rejects (for example invalid path characters), so
                    // the property never throws and reports no extension instead.
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the cannot process reason specifies why the source cannot be processed.
        /// </summary>
        CannotProcessReason? IDopSource.CannotProcessReason
        {
            get
            {
                // A source without metadata starts with null, meaning no known reason.
                CannotProcessReason? returnValue = Metadata?.CannotProcessReason;
                if (!IsAvailable)
                {
                    // An unavailable file always gets FileNotFound OR-ed in; with no metadata,
                    // GetValueOrDefault yields the enum's zero value, so the result is
                    // FileNotFound alone, and any existing flags are kept alongside it.
                    returnValue = returnValue.GetValueOrDefault() | LandeZa.OpticsPro.Interfaces.Metadata.CannotProcessReason.FileNotFound;
                }

                // Only an available source with no metadata returns null here.
                return returnValue;
            }

            set
            {
                // The reason is stored on the metadata object, so a set is silently dropped when
                // there is no metadata or it does not implement IDOPMetadataSetter; a later get
                // will also still add FileNotFound for an unavailable file regardless of what was
                // set.
                var setter = Metadata as IDOPMetadataSetter;
                if (setter != null)
                {
                    setter.CannotProcessReason = value;
                }
            }
        }

        /// <inheritdoc />
        protected override bool DoCheckAvailability()
        {
            // Whether this source counts as reachable is decided entirely by the volume service
            // validating it.
            return volumeService.ValidateVolume(this);
        }

        /// <summary>
        /// Renames the file source if a file with the new name exists.
        /// </summary>
        /// <param name="newname">The newname<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool ChangeName(string newname)
        {
            // The new name is only accepted when a file of that name already exists in the same
            // folder path, as rebuilt by BuildFullPath with current volume letters.
            if (File.Exists(BuildFullPath(newname)))
            {
                Name = newname;
                // Only the Name property changes here; nothing on disk is touched and nothing is
                // saved.
                return true;
            }
            else
            {
                // No matching file means Name keeps its old value.
                return false;
            }
        }

        /// <summary>
        /// Sync a file source with its sidecar.
        /// </summary>
        /// <param name="overwriteDatabase">The overwriteDatabase<see cref="bool"/></param>
        public void SyncSidecar(bool overwriteDatabase = false)
        {
            // When true, the finally block skips rewriting a 6.0 sidecar, because either the
            // sidecar was already saved in the try block or the early return for 6.0 decided not
            // to save.
            bool newItemsCreatedFromSidecar = false;

            // A file without a readable sidecar leaves the database untouched, and nothing is
            // written back.
            var sidecar = sidecarService.ReadFromFileSource(this);
            if (sidecar == null)
            {
                return;
            }

            // Collects the sidecar entries that matched a database item; filled in the update
            // loop.
            var pairedItems = new List<IInputItem>();
            // The service may have upgraded the sidecar: its version as read tells a v6 one.
            var editable = sidecar as IEditableSidecar;
            // Version is compared as the exact string "6.0".
            bool isV6 = (editable != null ? editable.OriginalVersion : sidecar.Version) == "6.0";

            // The whole reconciliation holds the database write lock, so the database items cannot
            // change between pairing, creating and saving.
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                try
                {
                    // Inner join of this source's items with the sidecar entries on matching GUID;
                    // it is a deferred LINQ query, so it runs again against the current Items each
                    // time it is enumerated, including in the final check.
                    var items = from itemDb in Items from itemSidecar in sidecar.FileSource.InputItems where itemDb.Guid == itemSidecar.Uuid select new { itemDb, itemSidecar };

                    // Update items contained in sidecar
                    foreach (var item in items)
                    {
                        pairedItems.Add(item.itemSidecar);
                        // The sidecar wins only when overwriteDatabase is set or its modification
                        // date is strictly later; with equal dates the database item is kept as
                        // is.
                        if (overwriteDatabase || item.itemDb.ModificationDate < item.itemSidecar.ModificationDate)
                        {
                            UpdateItemFromSideCar(item.itemDb, item.itemSidecar);
                        }
                    }

                    // Version 6.0 sidecars contained item data for all items
                    // In this case as existing item data has priority we never create new ones.
                    if (isV6 && !overwriteDatabase && StoreItems.OfType<EFDOPInputItem>().Any())
                    {
                        // Setting the flag before returning keeps the finally block from saving
                        // the 6.0 sidecar, so a file that already has input items keeps both its
                        // items and its old sidecar untouched.
                        newItemsCreatedFromSidecar = true;
                        return;
                    }

                    // Sidecar entries whose UUID matches no item of this source; each becomes a
                    // new database item below.
                    List<IInputItem> notFoundInDatabase = sidecar.FileSource.InputItems.Where(ii => !Items.Any(dbi => dbi.Guid == ii.Uuid)).ToList();

                    List<IDopInputItem> itemsCreated = new List<IDopInputItem>();
                    bool newGuidGenerated = false;
                    foreach (IInputItem source in notFoundInDatabase)
                    {
                        Guid uuid = source.Uuid;

                        // A collision means the UUID is already taken by an item anywhere in the
                        // database or was handed out earlier by the sidecar service, so the new
                        // item gets a fresh GUID and the sidecar must be rewritten to carry it.
                        if (HasItemWithSameGuid(source.Uuid))
                        {
                            Guid originalId = uuid;
                            uuid = Guid.NewGuid();
                            newGuidGenerated = true;
                            Log.Helper.Database().Trace("Generated new Guid for item {0}, previous Guid: {1}, new Guid: {2}", Name, originalId.ToString(), uuid.ToString());
                        }

                        Log.Helper.Database().Trace("Creating new item based on sidecar information, name={0}, Uuid={1}", Name, uuid.ToString());
                        // The UUID is stored upper-case, the same form HasItemWithSameGuid queries
                        // for. Integer fields from the sidecar that are not defined members of
                        // their enum fall back to the defaults shown, for example ReadyToProcess
                        // for the processing status.
                        var item = new EFDOPInputItem(thumbnailService)
                        {
                            Id = itemsBuilder.GetNewItemId(),
                            CreationDate = source.CreationDate,
                            ModificationDate = source.ModificationDate,
                            Name = Name,
                            ProcessingStatus = ConvertSidecarValue(source.ProcessingStatus, BatchStatus.ReadyToProcess),
                            Uuid = uuid.ToString().ToUpper(),
                            Rotation = ConvertSidecarValue(source.Rotation, ImageRotation.Clockwise0),
                            Rating = ConvertSidecarValue(source.Rank, Rating.Nothing),
                            ShouldProcess = ConvertSidecarValue(source.ShouldProcess, ShouldProcess.Maybe),
                            Settings = source.CorrectionSettings
                        };
                        // The item is attached to this file source before its settings are
                        // validated.
                        AddItem(item);
                        itemsCreated.Add(item);

                        // Registering the GUID lets later HasItemWithSameGuid calls see it even
                        // before the item is saved, so two sidecars with the same UUID cannot both
                        // keep it.
                        sidecarService.AddUsedGuid(uuid);

                        ((CorrectionSettings)item.Settings).AppliedPresetDisplayName = ((CorrectionSettings)source.CorrectionSettings).AppliedPresetDisplayName;
                        ((CorrectionSettings)item.Settings).AppliedPresetUniqueName = ((CorrectionSettings)source.CorrectionSettings).AppliedPresetUniqueName;

                        // Ensures keys cannot be null
                        var parameters = correctionSettingsService.GetParameters(item.Settings);
                        // Validation uses the WhenLoadingItem compatibility mode, as the settings
                        // come from a file rather than from the editor.
                        correctionSettingsService.ValidateSettings(parameters, item, ValidatorCompatibility.WhenLoadingItem);
                    }

                    // The ref result of the save is not read afterwards.
                    bool uuidGenerated = false;

                    // Finally, append items that only exist in the database
                    if (newGuidGenerated || Items.OfType<IDopInputItem>().Except(items.Select(e => e.itemDb)).Except(itemsCreated).Any())
                    {
                        // The sidecar is rewritten when a GUID was replaced or the database holds
                        // items that neither matched a sidecar entry nor were just created from
                        // one, so the file ends up listing every item.
                        sidecarService.SaveForFileSource(this, ref uuidGenerated);
                        // Marks the sidecar as saved so the finally block does not write it a
                        // second time.
                        newItemsCreatedFromSidecar = true;
                    }
                }
                finally
                {
                    bool uuidGenerated = false;
                    // A 6.0 sidecar that was not saved above is written back here; being in
                    // finally, this also happens when the try block throws, and it does so while
                    // the write lock is still held.
                    if (isV6 && !newItemsCreatedFromSidecar)
                    {
                        sidecarService.SaveForFileSource(this, ref uuidGenerated);
                    }
                }
            }
        }

        /// <summary>
        /// The LoadFromProfile
        /// </summary>
        /// <param name="exif">The exif<see cref="IExif"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool LoadFromProfile(IExif exif)
        {
            // The result is always true; the EXIF data is only passed on to the base class's
            // module matching.
            UpdateModuleMatching(exif);

            return true;
        }

        /// <summary>
        /// The BuildFullPath
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <returns>The <see cref="string"/></returns>
        private string BuildFullPath(string name)
        {
            // Components are collected from the leaf upwards and reversed at the end, so the file
            // name goes first.
            List<string> components = new List<string> { name };

            EFDOPFolder folder = ParentFolder;

            // The walk ends at the first folder whose ParentFolder is null, normally the volume or
            // share at the root.
            while (folder != null)
            {
                // In case the folder is a volume, take the letter from the volume service
                string letter;
                // A volume's drive letter can change between sessions, so the letter reported for
                // its UniqueId replaces the stored name when they differ; reading FullPath can
                // therefore rename a volume entity.
                if (folder is EFDOPVolume && VolumeService.Value.TryGetVolumeLetter((folder as EFDOPVolume).UniqueId, out letter))
                {
                    if (letter != folder.Name)
                    {
                        folder.Name = letter;
                    }
                }

                // Each folder contributes only its own Name, so nested folders become separate
                // path segments.
                components.Add(folder.Name);
                folder = folder.ParentFolder;
            }

            // The root gets a trailing backslash so Path.Combine treats it as a root; for example
            // "D:" becomes "D:\".
            components[components.Count - 1] = components[components.Count - 1] + "\\";
            // A root without a colon is treated as a network host and gets a leading "\\"; for the
            // root "server", folder "Photos" and file "a.ORF" the result is
            // "\\server\Photos\a.ORF".
            if (!components[components.Count - 1].Contains(":"))
            {
                // With no parent folder at all, the file name itself is the root, so "a.ORF"
                // becomes "\\a.ORF\".
                components[components.Count - 1] = "\\\\" + components[components.Count - 1];
            }

            // Reversed, the list reads root first; for the components "a.ORF", "Photos", "D:\"
            // this yields "D:\Photos\a.ORF".
            return Path.Combine(Enumerable.Reverse(components.ToArray()).ToArray());
        }

        /// <summary>
        /// The HasItemWithSameGuid
        /// </summary>
        /// <param name="uuid">The uuid<see cref="Guid"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool HasItemWithSameGuid(Guid uuid)
        {
            // Stored item UUIDs are compared as upper-case strings, so the GUID is formatted the
            // same way.
            var sidecarItemUuid = uuid.ToString().ToUpper();
            // Searches every item in the database, not only the items of this file source.
            var existingItem = PelveNex.SingletonProviderBase<DOPDB, DOPDB>.Instance.GetAllItems(q => q.Where(i => i.Uuid == sidecarItemUuid)).FirstOrDefault();

            // Also check generated guids in case items have not been imported yet
            bool guidIsAlreadyDefined = false;
            if (existingItem == null)
            {
                // The sidecar service is asked only when no database item matched, covering GUIDs
                // it has registered for items that are not yet imported.
                guidIsAlreadyDefined = sidecarService.IsGuidUsed(uuid);
            }

            // True when either the database or the sidecar service already knows the GUID.
            return existingItem != null || guidIsAlreadyDefined;
        }

        /// <summary>
        /// The UpdateItemFromSideCar
        /// </summary>
        /// <param name="destination">The destination<see cref="IDopItem"/></param>
        /// <param name="source">The source<see cref="IInputItem"/></param>
        private void UpdateItemFromSideCar(IDopItem destination, IInputItem source)
        {
            // The fields below are written under the write lock and saved as one change; the casts
            // require the destination to be both an EFDOPItem and an IDopInputItem.
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                ((EFDOPItem)destination).CreationDate = source.CreationDate;
                ((EFDOPItem)destination).ModificationDate = source.ModificationDate;

                // Items always take the name of their file source, not a name from the sidecar.
                destination.Name = Name;
                ((IDopInputItem)destination).ShouldProcess = ConvertSidecarValue(source.ShouldProcess, ShouldProcess.Maybe);
                // Each enum value from the sidecar is range-checked by ConvertSidecarValue, so an
                // unknown number becomes the default given here instead of an undefined enum
                // value.
                destination.ProcessingStatus = ConvertSidecarValue(source.ProcessingStatus, BatchStatus.ReadyToProcess);
                destination.Rating = ConvertSidecarValue(source.Rank, Rating.Nothing);
                destination.Rotation = ConvertSidecarValue(source.Rotation, ImageRotation.Clockwise0);

                // Correction settings go through the item's customize context controller rather
                // than being assigned directly.
                var custServ = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<ICustomizeContextService>();
                custServ.GetContext(custServ.GetDopItemSource(destination)).Controller.ApplyCorrectionSettings(source.CorrectionSettings, false);

                // Persists the copied fields and settings before the lock is released.
                destination.Save();
            }
        }

        /// <summary>
        /// The ConvertSidecarValue
        /// </summary>
        /// <typeparam name="T">.</typeparam>
        /// <param name="value">The value<see cref="int"/></param>
        /// <param name="fallbackValue">The fallbackValue<see cref="T"/></param>
        /// <returns>The <see cref="T"/></returns>
        private T ConvertSidecarValue<T>(int value, T fallbackValue)
             where T : struct, IConvertible
        {
            // The struct and IConvertible constraints still let non-enum types such as int
            // through, so the enum check is done at run time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(typeof(T) + " is not an enumerated type.");
            }

            // For example, if 99 is not a defined member of Rating, a raw rank of 99 returns the
            // fallback Rating.Nothing.
            if (!Enum.IsDefined(typeof(T), value))
            {
                return fallbackValue;
            }
            else
            {
                // A defined value is boxed into the enum type and unboxed as T.
                return (T)Enum.ToObject(typeof(T), value);
            }
        }

        /// <summary>
        /// The CreateEFDOPFileSource
        /// </summary>
        /// <param name="id">The id<see cref="long"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="uuid">The uuid<see cref="string"/></param>
        /// <returns>The <see cref="EFDOPFileSource"/></returns>
        public static EFDOPFileSource CreateEFDOPFileSource(long id, string name, string uuid)
        {
            // Goes through the parameterless constructor, so the services come from the service
            // locator; only the key, name and UUID are set, and all other properties keep their
            // defaults.
            return new EFDOPFileSource()
            {
                Id = id,
                Name = name,
                Uuid = uuid
            };
        }

        #region Properties

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> FileModificationDate
        {
            get
            {
                // Null when the modification date has not been recorded.
                return this._FileModificationDate;
            }
            set
            {
                // The changing and changed notifications around the assignment let Entity
                // Framework's change tracking record the new value so it is written on save.
                this.ReportPropertyChanging("FileModificationDate");
                // SetValidValue returns the value that is stored; for a nullable DateTime, null is
                // allowed.
                this._FileModificationDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FileModificationDate");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<long> FileSize
        {
            get
            {
                // Null when the size has not been recorded.
                return this._FileSize;
            }
            set
            {
                // Same change-tracking bracket as FileModificationDate, so setting FileSize marks
                // the entity as modified.
                this.ReportPropertyChanging("FileSize");
                // SetValidValue returns the value that is stored; for a nullable long, null is
                // allowed.
                this._FileSize = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FileSize");
            }
        }

        /// <summary>
        /// Gets the FullPath
        /// </summary>
        public string FullPath => BuildFullPath(Name);

        #endregion

        #region Navigation Properties

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Sources_1_0", "Folders")]
        public EFDOPFolder ParentFolder
        {
            get
            {
                // Follows the FK_Sources_1_0 relationship to its Folders end; the value is null
                // when no parent is related or loaded, which is where BuildFullPath stops walking.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Sources_1_0", "Folders").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Sources_1_0", "Folders").Value = value;
            }
        }

        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<EFDOPFolder> ParentFolderReference
        {
            get
            {
                // Returns the reference object itself, so callers can load or inspect the
                // relationship rather than just the folder.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Sources_1_0", "Folders");
            }
            set
            {
                // A null reference is ignored, leaving the existing relationship as it was.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Sources_1_0", "Folders", value);
                }
            }
        }

        #endregion
    }
}
