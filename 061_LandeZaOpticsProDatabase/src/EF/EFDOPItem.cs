/*
 * Represents a stored image item as an Entity Framework entity. Raw nullable columns (rank,
 * rotation, processing status, settings text) are exposed as typed properties with defaults, and
 * those typed setters write under the DOPDB write lock. Correction settings are deserialized
 * lazily from StoreSettings, and any later change marks the item dirty. OnBeforeSaveChanges then
 * serializes the settings back and stamps the modification time. Changes to the source association
 * are tracked: the Remove then Add pair is reported as SourceChanged, and the status subscription
 * moves to the new source so that source changes can mark finished processing as out of date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// KnownType lets the data contract serializer handle the input and output item subclasses
    /// behind this abstract type. IsReference keeps shared references to an item as one object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(EFDOPInputItem))]
    [KnownType(typeof(EFDOPOutputItem))]
    [EdmEntityType(NamespaceName = "OpticsProDBModel", Name = "EFDOPItem")]
    [DataContract(IsReference = true)]
    public abstract class EFDOPItem : EntityObject, IDopItem, IHasThumbnail, INotifyPropertyChanged
    {
        private const Rating DefaultRating = Rating.Nothing;
        /// <summary>
        /// Returned by Rotation when StoreRotation is null. As declared it holds
        /// default(ImageRotation).
        /// </summary>
        protected static readonly ImageRotation DefaultRotation;
        /// <summary>
        /// Cache for the Guid property; while it equals Guid.Empty, the next read parses Uuid
        /// again.
        /// </summary>
        private Guid guid = Guid.Empty;
        protected readonly IThumbnailService thumbnailService;
        /// <summary>
        /// Deserialized settings; stays null until Settings is first read or assigned.
        /// </summary>
        private ICorrectionSettings correctionSettings;
        /// <summary>
        /// Set by NotifySettingsChanged and cleared once OnBeforeSaveChanges has written the
        /// settings back into StoreSettings.
        /// </summary>
        private bool settingsChanged;
        /// <summary>
        /// Holds the source reported by a Remove association change, so the Add that follows can
        /// report both the old and the new source.
        /// </summary>
        private IDopSource prevSource;
        private long _Id;
        private DateTime _CreationDate;
        private DateTime _ModificationDate;
        private string _Name;
        private Int16? _StoreRank;
        private string _StoreSettings;
        private Int16? _StoreProcessingStatus;
        private string _Uuid;
        private Int16? _StoreRotation;
        private Int64? _InputItemId;
        private Int64? _SourceId;

        public event SourceChangedHandler SourceChanged;
        public event Action RotationChanged;
        public event ItemDeletedHandler ItemDeleted;
        public event ItemDeletingHandler ItemDeleting;

        protected EFDOPItem(IThumbnailService thumbnailService)
        {
            if (thumbnailService == null)
            {
                throw new ArgumentNullException("thumbnailService");
            }
            this.thumbnailService = thumbnailService;
            // ThreadChangingSource of -1 means no thread restriction, so Source is readable from
            // any thread until someone sets an owner.
            this.prevSource = null;
            ThreadChangingSource = -1;
            // The association handler must be attached here, in the constructor, so that every
            // later Remove/Add on the source reference reaches StoreSourceChanged.
            StoreSourceReference.AssociationChanged += StoreSourceChanged;
        }

        public Guid Guid
        {
            get
            {
                // Parsed from Uuid only on the first read and then cached, so a later change to
                // Uuid is not reflected here.
                if (guid == Guid.Empty)
                {
                    guid = new Guid(Uuid);
                }
                return guid;
            }
        }

        public bool HasMetadata
        {
            get
            {
                // False when Source is null, whether the entity is deleted or being read from a
                // thread other than the one changing the source, because the is test fails on
                // null.
                return Source is IDopMetadataHolder && (((IDopMetadataHolder)Source).Metadata != null);
            }
        }

        public IEnumerable<string> Errors { get; set; }

        public IThumbnail GetThumbnail()
        {
            return thumbnailService.GetThumbnail(this);
        }

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public long Id
        {
            get { return _Id; }
            set
            {
                // Unlike the other scalar setters, this reports a change only when the key
                // actually differs.
                if (_Id != value)
                {
                    ReportPropertyChanging(nameof(Id));
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(nameof(Id));
                }
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public DateTime CreationDate
        {
            get { return _CreationDate; }
            set
            {
                ReportPropertyChanging(nameof(CreationDate));
                _CreationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged(nameof(CreationDate));
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public DateTime ModificationDate
        {
            get { return _ModificationDate; }
            set
            {
                ReportPropertyChanging(nameof(ModificationDate));
                _ModificationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged(nameof(ModificationDate));
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                ReportPropertyChanging(nameof(Name));
                // With isNullable false, StructuralObject.SetValidValue rejects null, so Name must
                // always be assigned a value.
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(nameof(Name));
            }
        }

        public BatchStatus ProcessingStatus
        {
            get
            {
                // CannotProcess is computed from the source and overrides whatever is stored. A
                // null stored value reads as ReadyToProcess, and any other value is cast straight
                // to BatchStatus.
                if (!CanProcess)
                {
                    return BatchStatus.CannotProcess;
                }
                if (StoreProcessingStatus == null)
                {
                    return BatchStatus.ReadyToProcess;
                }
                return (BatchStatus)StoreProcessingStatus.Value;
            }
            set
            {
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    ExecuteCatched(() =>
                    {
                        // CannotProcess is never stored, because the getter derives it. Assigning
                        // it is ignored, and other values are written and announced only when they
                        // differ from the stored status.
                        if (value != BatchStatus.CannotProcess)
                        {
                            if (StoreProcessingStatus != (short)value)
                            {
                                StoreProcessingStatus = (short)value;
                                OnPropertyChanged(nameof(ProcessingStatus));
                            }
                        }
                    });
                }
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Int16? StoreRank
        {
            get { return _StoreRank; }
            set
            {
                ReportPropertyChanging(nameof(StoreRank));
                _StoreRank = StructuralObject.SetValidValue(value);
                ReportPropertyChanged(nameof(StoreRank));
            }
        }

        public Rating Rating
        {
            get
            {
                // An unset rank reads as Rating.Nothing.
                if (StoreRank == null)
                {
                    return DefaultRating;
                }
                return (Rating)StoreRank.Value;
            }
            set
            {
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    ExecuteCatched(() =>
                    {
                        // Writes and notifies on every assignment, even when the value is
                        // unchanged.
                        StoreRank = (short)value;
                        OnPropertyChanged(nameof(Rating));
                    });
                }
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string StoreSettings
        {
            get { return _StoreSettings; }
            set
            {
                ReportPropertyChanging(nameof(StoreSettings));
                _StoreSettings = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(nameof(StoreSettings));
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Int16? StoreProcessingStatus
        {
            get { return _StoreProcessingStatus; }
            set
            {
                ReportPropertyChanging(nameof(StoreProcessingStatus));
                _StoreProcessingStatus = StructuralObject.SetValidValue(value);
                ReportPropertyChanged(nameof(StoreProcessingStatus));
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string Uuid
        {
            get { return _Uuid; }
            set
            {
                ReportPropertyChanging(nameof(Uuid));
                _Uuid = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(nameof(Uuid));
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Int16? StoreRotation
        {
            get { return _StoreRotation; }
            set
            {
                ReportPropertyChanging(nameof(StoreRotation));
                _StoreRotation = StructuralObject.SetValidValue(value);
                ReportPropertyChanged(nameof(StoreRotation));
            }
        }

        public ImageRotation Rotation
        {
            get
            {
                if (StoreRotation == null)
                {
                    return DefaultRotation;
                }
                return (ImageRotation)StoreRotation.Value;
            }
            set
            {
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    ExecuteCatched(() =>
                    {
                        StoreRotation = (short)value;
                        OnPropertyChanged(nameof(Rotation));
                    });
                }
                // Raised after the write lock is released. It fires even when ExecuteCatched
                // logged and swallowed a failed write.
                RaiseRotationChanged();
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Int64? InputItemId
        {
            get { return _InputItemId; }
            set
            {
                ReportPropertyChanging(nameof(InputItemId));
                _InputItemId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged(nameof(InputItemId));
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Int64? SourceId
        {
            get { return _SourceId; }
            set
            {
                ReportPropertyChanging(nameof(SourceId));
                _SourceId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged(nameof(SourceId));
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("OpticsProDBModel", "FK_Items_0_0", "Sources")]
        public EFDOPSource StoreSource
        {
            get
            {
                // Navigation to the owning source through the FK_Items_0_0 relationship. It reads
                // the reference's Value, which may be null if the reference isn't loaded or set.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPSource>("OpticsProDBModel.FK_Items_0_0", "Sources").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPSource>("OpticsProDBModel.FK_Items_0_0", "Sources").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<EFDOPSource> StoreSourceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPSource>("OpticsProDBModel.FK_Items_0_0", "Sources");
            }
            set
            {
                // A null assignment is ignored and leaves the existing reference in place.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPSource>("OpticsProDBModel.FK_Items_0_0", "Sources", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("OpticsProDBModel", "FK_ProjectsItems_1_0", "ProjectsItems")]
        public EntityCollection<EFDOPProjectItem> ProjectItems
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPProjectItem>("OpticsProDBModel.FK_ProjectsItems_1_0", "ProjectsItems");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPProjectItem>("OpticsProDBModel.FK_ProjectsItems_1_0", "ProjectsItems", value);
                }
            }
        }

        DateTime IDopItem.CreationDate
        {
            get
            {
                // Re-labels the stored ticks as UTC without converting them. This matches
                // OnBeforeSaveChanges stamping ModificationDate with DateTime.UtcNow.
                return new DateTime(CreationDate.Ticks, DateTimeKind.Utc);
            }
        }

        DateTime IDopItem.ModificationDate
        {
            get
            {
                return new DateTime(ModificationDate.Ticks, DateTimeKind.Utc);
            }
        }

        public virtual bool MustSaveSidecar
        {
            get
            {
                // A sidecar is needed when the rank or rotation was ever set, when the settings
                // are user-modified, or when the source has more than one input item. For example,
                // a source with two input items yields true even with no edits. Reading Settings
                // here may trigger deserialization.
                return StoreRank != null
                    || StoreRotation != null
                    || Settings.UserModified
                    || Source.Items.OfType<IDopInputItem>().Count() > 1;
            }
        }

        public string NameWithoutExtension
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(Name);
            }
        }

        public ICorrectionSettings Settings
        {
            get
            {
                if (correctionSettings == null)
                {
                    if (this.StoreSettings == null)
                    {
                        correctionSettings = new CorrectionSettings();
                    }
                    else
                    {
                        ImageType imageType = ImageType.Undefined;
                        if (HasMetadata)
                        {
                            // The image type passed to deserialization is Raw or Rgb depending on
                            // the source metadata, and Undefined when no metadata is available.
                            imageType = ((IDopMetadataHolder)Source).Metadata.IsRaw ? ImageType.Raw : ImageType.Rgb;
                        }
                        correctionSettings = CorrectionSettings.Deserialize(StoreSettings, imageType);
                    }
                    // Subscribed once, when the cached object is created, so later edits to these
                    // settings call NotifySettingsChanged.
                    correctionSettings.SettingsChanged += SettingsChanged;
                }
                return correctionSettings;
            }
            set
            {
                if (correctionSettings != null)
                {
                    // Detaches from the old settings object so its events no longer mark this item
                    // dirty. Null is accepted, and the next read then rebuilds settings from
                    // StoreSettings.
                    correctionSettings.SettingsChanged -= SettingsChanged;
                }
                correctionSettings = value;
                if (correctionSettings != null)
                {
                    correctionSettings.SettingsChanged += SettingsChanged;
                }
                NotifySettingsChanged();
            }
        }

        /// <summary>
        /// -1 means unrestricted. Any other value is a managed thread id, and only that thread gets
        /// a non-null Source until an Add association change resets it to -1.
        /// </summary>
        public int ThreadChangingSource { get; set; }

        private bool IsSourceAvailable()
        {
            bool isCallFromOtherThreadAllow =
                -1 == ThreadChangingSource
                || ThreadChangingSource == Thread.CurrentThread.ManagedThreadId;
            // A deleted entity never exposes its source, whatever the thread.
            return EntityState != EntityState.Deleted && isCallFromOtherThreadAllow;
        }

        public IDopSource Source
        {
            get
            {
                return IsSourceAvailable() ? StoreSource : null;
            }
        }

        public bool CanProcess
        {
            // Null Source also covers the deleted-entity and other-thread cases from
            // IsSourceAvailable.
            get { return Source != null && !Source.CannotProcessReason.HasValue; }
        }

        public void RaiseItemDeleting(System.ComponentModel.CancelEventArgs args)
        {
            // Handlers may set args.Cancel. Only if none did is the source told that one of its
            // items is being removed.
            if (ItemDeleting != null)
            {
                ItemDeleting(this, args);
            }
            if (args.Cancel == false)
            {
                ((INotifiableDopSource)Source).RaiseSourceItemsChanged(CollectionChangeAction.Remove);
            }
        }

        public void RaiseSourceChanged()
        {
            if (SourceChanged != null)
            {
                // Reports the current source as both previous and new, as a refresh notice rather
                // than an actual reassignment.
                SourceChanged(this, Source, Source);
            }
        }

        public void RaiseItemDeleted()
        {
            if (ItemDeleted != null)
            {
                ItemDeleted(this);
            }
        }

        public void RaiseSourceChanged(IDopSource previousSource, IDopSource newSource)
        {
            if (SourceChanged != null)
            {
                SourceChanged(this, previousSource, newSource);
            }
        }

        private void SettingsChanged(ICorrectionSettings sender)
        {
            NotifySettingsChanged();
        }

        /// <summary>
        /// Reporting StoreSettings as changing and changed makes EF treat the entity as modified,
        /// although the string itself is rewritten only in OnBeforeSaveChanges. A ProcessDone
        /// status drops to ProcessOutOfDate because the output no longer matches the settings.
        /// </summary>
        private void NotifySettingsChanged()
        {
            settingsChanged = true;
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                ReportPropertyChanging(nameof(StoreSettings));
                ReportPropertyChanged(nameof(StoreSettings));
                if (ProcessingStatus == BatchStatus.ProcessDone)
                {
                    ProcessingStatus = BatchStatus.ProcessOutOfDate;
                }
            }
        }

        /// <summary>
        /// Expected to be called before the context saves, with the entity's current state. Any
        /// state other than Unchanged stamps ModificationDate in UTC.
        /// </summary>
        public virtual void OnBeforeSaveChanges(EntityState state)
        {
            if (state != EntityState.Unchanged)
            {
                this.ModificationDate = DateTime.UtcNow;
            }
            // Serializes when nothing has been stored yet or settings changed since the last save.
            // For example, a new item with null StoreSettings gets default settings written on its
            // first save.
            if (StoreSettings == null || settingsChanged == true)
            {
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    ExecuteCatched(() =>
                    {
                        StoreSettings = Settings.SerializeCorrectionSettings();
                        // Cleared only if serialization didn't throw; after a swallowed
                        // InvalidOperationException the flag stays set and the next save retries.
                        settingsChanged = false;
                    });
                }
            }
        }

        public int GetInsertionOrder(IDopProjectList currentList)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Read))
            {
                // SingleOrDefault yields 0 when the item isn't in currentList and throws when it
                // is linked to that list more than once.
                return (int)ProjectItems.Where(pi => pi.Project == currentList).Select(pi => pi.InsertionOrder).SingleOrDefault();
            }
        }
        #region Utility
        private void StoreSourceChanged(object sender, CollectionChangeEventArgs e)
        {
            Log.Helper.Database().Debug("StoreSourceChanged for item {0} ({1})", Name, e.Action);
            // EF signals a source replacement as a Remove of the old element followed by an Add of
            // the new one. The Remove only records the old source so the Add can report the pair.
            if (e.Action == CollectionChangeAction.Remove)
            {
                prevSource = e.Element as IDopSource;
            }
            else if (e.Action == CollectionChangeAction.Add)
            {
                // A completed Add ends any pending source change, so Source becomes readable from
                // every thread again.
                ThreadChangingSource = -1;
                RaiseSourceChanged(prevSource, e.Element as IDopSource);
                Log.Helper.Database().Debug("FileSource {0} was added", ((EFDOPFileSource)e.Element).FullPath);
                // Moves the status subscription from the old source to the new one, so only the
                // current source can mark this item out of date. A source that isn't an
                // IDopSingleSource is skipped.
                UnsubscribeCafStatusChanged(prevSource as IDopSingleSource);
                SubscribeCafStatusChanged(e.Element as IDopSingleSource);
            }
        }
        private void SubscribeCafStatusChanged(IDopSingleSource source)
        {
            if (source != null)
            {
                source.CafStatusChanged += CafStatusChanged;
            }
        }

        private void UnsubscribeCafStatusChanged(IDopSingleSource source)
        {
            if (source != null)
            {
                source.CafStatusChanged -= CafStatusChanged;
            }
        }
        /// <summary>
        /// A status change on the source invalidates finished output in the same way a settings
        /// change does: ProcessDone becomes ProcessOutOfDate.
        /// </summary>
        private void CafStatusChanged(IDopSingleSource source)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                if (ProcessingStatus == BatchStatus.ProcessDone)
                {
                    ProcessingStatus = BatchStatus.ProcessOutOfDate;
                }
            }
        }

        public bool Save()
        {
            try
            {
                // Saves every pending change in the shared DOPDB context, not only this item.
                DOPDB.Instance.SaveChanges();
                return true;
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "Error saving changes to database in EFDOPItem.Save()");
                // Any exception is logged and reported as false instead of propagating to the
                // caller.
                return false;
            }
        }

        private void RaiseRotationChanged()
        {
            if (RotationChanged != null)
            {
                RotationChanged();
            }
        }

        /// <summary>
        /// Only InvalidOperationException is logged and swallowed. Any other exception propagates
        /// to the setter that called this.
        /// </summary>
        private void ExecuteCatched(Action action)
        {
            try
            {
                action();
            }
            catch (InvalidOperationException ioe)
            {
                Log.Helper.Database().Error(ioe);
            }
        }
        #endregion
    }
}
