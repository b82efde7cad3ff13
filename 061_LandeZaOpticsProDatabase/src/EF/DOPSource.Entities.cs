/*
 * Entity Framework entities for image sources kept in the OpticsProDBModel store: a base source
 * that owns a collection of items, and a single source that adds one metadata record plus matching
 * of CAF ids against installed profiles. Items, metadata and the ambiguity record are read from
 * the store lazily, and only when the entity is attached to a context. UpdateModuleMatching holds
 * the DOPDB write lock while it asks the profiles manager for matching ids and profiles. It
 * records a CafAmbiguity when several profiles match, then sets CafId through SetCafId, which
 * refreshes the module description and the focal ambiguity. Changes are reported through events:
 * items changed, availability changed, metadata changed and CAF status changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Text.RegularExpressions;
using System.Data.Entity;
using System.Globalization;
using System.Runtime.Serialization;

using PelveNex.Logger;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.CorrectionEngine.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;


using PelveNex.Extensibility;
using System.Xml.Serialization;
using System.Linq;
using PostSharp.Patterns.Contracts;
namespace LandeZa.OpticsPro.Database.EF
{
    using System.Data.Entity.Core.Objects.DataClasses;

    #region SOURCES

    /// <summary>
    /// Base entity for every source. It pairs the persisted scalar columns with in-memory state
    /// such as IsAvailable and CannotProcessReason, and it forwards changes to the item collection
    /// as SourceItemsChanged.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="OpticsProDBModel", Name="EFDOPSource")]
    
    [KnownType(typeof(EFDOPSingleSource))]
    public abstract class EFDOPSource : EntityObject, IDopSource, INotifiableDopSource
    {
        /// <summary>
        /// Subclasses report whether the source can be reached right now. CheckAvailability is the
        /// only caller shown here.
        /// </summary>
        protected abstract bool DoCheckAvailability();

        /// <summary>
        /// This lock guards only the check-then-add in AddItem, so two threads adding the same item
        /// cannot both pass the Contains test. No other member takes it.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Cache for Guid. It is filled from Uuid on the first read and is not refreshed if Uuid is
        /// assigned later.
        /// </summary>
        private Guid guid = Guid.Empty;
        public Guid Guid
        {
            get
            {   // getting the Guid more than once forces to create it more than once
                // new Guid(string) throws when Uuid is null or is not a GUID string, so Uuid must
                // hold a valid GUID before Guid is first read.
                if (guid == Guid.Empty)
                    guid = new Guid(this.Uuid);
                return guid;
            }
        }

        public bool IsModified
        {
           
            get
            {
                // Takes the database read lock because reading Items may load the collection from
                // the store.
                using (DOPDB.Instance.Lock(DbLockMode.Read))
                {
                    var inputItems = this.Items.OfType<EFDOPInputItem>();
                    // The LINQ query is deferred, so the item enumeration happens inside this
                    // expression and under the lock. For example, two input items give true (the
                    // source was copied). A single input item with Rating.Nothing,
                    // ShouldProcess.Maybe and no overrides gives false.
                    return this.Items != null && (
                        inputItems.Count() > 1 ||   // if this is a copy
                        inputItems.Any(it =>
                            it.Settings.HasOverrides ||                         // or has correction overloads
                            it.Rating != LandeZa.OpticsPro.Interfaces.Rating.Nothing ||  // or is rated
                            it.ShouldProcess != ShouldProcess.Maybe));    // or is 'picked'
                }
            }
        }

        /// <summary>
        /// Has no EDM scalar attribute, unlike the persisted properties below, so it is held only
        /// on the object.
        /// </summary>
        public Nullable<CannotProcessReason> CannotProcessReason { get; set; }

        /// <summary>
        /// A source that is not a file has no extension; EFDOPFileSource reads it from its name.
        /// </summary>
        public virtual string Extension
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Only a file source reads a profile from EXIF (EFDOPFileSource implements it again);
        /// any other source has nothing to load.
        /// </summary>
        bool IDopSource.LoadFromProfile(IExif source)
        {
            return false;
        }

        /// <summary>
        /// Counts only EFDOPInputItem entries. Reading Items here may trigger the lazy load.
        /// </summary>
        public bool HasItemsInProjects
        {
            get
            {
                return this.Items != null && this.Items.OfType<EFDOPInputItem>().Any(it => it.ProjectItems.Any());
            }
        }

        /// <summary>
        /// Set to true by the constructor. Only CheckAvailability changes it afterwards.
        /// </summary>
        public bool IsAvailable { get; private set; }
        public event System.Action AvailabilityChanged;
        public event SourceItemsChangedHandler SourceItemsChanged;

        public IEnumerable<IDopItem> Items
        {
            get
            {
                // Loading first makes sure the returned collection holds the stored rows, not just
                // the items added in this session.
                this.EnsureItemsAreLoaded();
                return this.StoreItems;
            }
        }

        private void EnsureItemsAreLoaded()
        {
            // An Added entity has no stored row to read, and a Detached one has no context to load
            // through, so both keep what is already in memory.
            if (this.EntityState != EntityState.Added && this.EntityState != EntityState.Detached)
            {
                // IsLoaded makes the store query run once per entity, not on every read of Items.
                if (!this.StoreItems.IsLoaded)
                {
                    this.StoreItems.Load();
                }
            }
        }

        /// <summary>
        /// Called from the constructor, so every instance forwards association changes from
        /// StoreItems as SourceItemsChanged. UnregisterItemsAssociationChanged detaches the same
        /// handler.
        /// </summary>
        protected internal virtual void RegisterItemsAssociationChanged()
        {
            StoreItems.AssociationChanged += this.StoreItems_AssociationChanged;
        }

        public void UnregisterItemsAssociationChanged()
        {
            this.StoreItems.AssociationChanged -= this.StoreItems_AssociationChanged;
        }

        private void StoreItems_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            this.InternalRaiseSourceItemsChanged(sender, e);
        }

        /// <summary>
        /// Copying the delegate to a local first means a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        private void InternalRaiseSourceItemsChanged(object sender, CollectionChangeEventArgs e)
        {
            var itemsChanged = this.SourceItemsChanged;
            if (itemsChanged != null)
                itemsChanged(sender as IDopSource, e);
        }

        /// <summary>
        /// Raised with the source itself as both the sender and the changed element, so handlers
        /// learn which source changed but not which item.
        /// </summary>
        void INotifiableDopSource.RaiseSourceItemsChanged(CollectionChangeAction action)
        {
            var itemsChanged = this.SourceItemsChanged;
            if (itemsChanged != null)
                itemsChanged(this, new CollectionChangeEventArgs(action, this));
        }

        protected EFDOPSource()
        {
            this.IsAvailable = true;
            this.RegisterItemsAssociationChanged();
        }

        /// <summary>
        /// The item must be an EFDOPItem, because it is cast when it is stored. Any other IDopItem
        /// implementation throws InvalidCastException.
        /// </summary>
        public void AddItem([NotNull] IDopItem item)
        {
            Should.BePassedArgumentNotNull(item, "item", this);

            lock (locker)
            {
                // A duplicate is not added again, but the Add notification below is still raised.
                if (!Items.Contains(item))
                {
                    // SourceId is copied from this source's current Id, so a source whose Id is
                    // still unassigned passes that value on to the item.
                    this.StoreItems.Add((EFDOPItem)item);
                    ((EFDOPItem)item).SourceId = Id;
                }
            }
            (this as INotifiableDopSource).RaiseSourceItemsChanged(CollectionChangeAction.Add);
        }

        /// <summary>
        /// Raises AvailabilityChanged only when the value actually flips. Repeated checks that give
        /// the same result are silent.
        /// </summary>
        public void CheckAvailability()
        {
            var newAvailability = this.DoCheckAvailability();
            if (this.IsAvailable != newAvailability)
            {
                this.IsAvailable = newAvailability;

                if (this.AvailabilityChanged != null)
                    this.AvailabilityChanged();
            }
        }

        #region Primitive Properties

        /// <summary>
        /// Entity key of the source. The setter reports a change only when the value differs.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        private long _Id;

        /// <summary>
        /// Passing false to SetValidValue makes EF reject null with a ConstraintException. Name and
        /// Uuid are both required.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                this._Name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
            }
        }
        private string _Name;

        /// <summary>
        /// Text form of the source's GUID, parsed lazily by the Guid property.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Uuid
        {
            get
            {
                return _Uuid;
            }
            set
            {
                this.ReportPropertyChanging("Uuid");
                this._Uuid = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Uuid");
            }
        }
        private string _Uuid;

        /// <summary>
        /// Foreign key of the Ambiguity row. The InstalledCafIds setter clears it together with the
        /// reference when the ambiguity is deleted.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CafAmbiguityId
        {
            get
            {
                return _CafAmbiguityId;
            }
            set
            {
                this.ReportPropertyChanging("CafAmbiguityId");
                this._CafAmbiguityId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CafAmbiguityId");
            }
        }
        private Nullable<long> _CafAmbiguityId;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> FolderId
        {
            get
            {
                return _FolderId;
            }
            set
            {
                this.ReportPropertyChanging("FolderId");
                this._FolderId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FolderId");
            }
        }
        private Nullable<long> _FolderId;

        #endregion


        #region Navigation Properties

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Items_0_0", "Items")]
        public EntityCollection<EFDOPItem> StoreItems
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPItem>("OpticsProDBModel.FK_Items_0_0", "Items");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPItem>("OpticsProDBModel.FK_Items_0_0", "Items", value);
                }
            }
        }

        #endregion
    }


    /// <summary>
    /// A source with exactly one metadata record. It tracks which CAF ids match its EXIF data,
    /// which one is chosen (CafId), and any ambiguity when several installed profiles match.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="OpticsProDBModel", Name="EFDOPSingleSource")]
    
    [KnownType(typeof(EFDOPFileSource))]
    public abstract class EFDOPSingleSource : EFDOPSource, IDopSingleSource, IDopSingleSourceSetter, IDopMetadataHolder
    {
        /// <summary>
        /// Guards the check-and-load in Metadata, so concurrent readers cannot both load the
        /// metadata and both subscribe to MetadataChanged.
        /// </summary>
        private readonly object metadataLocker;
        private readonly IProfilesManager profilesManager;
        private readonly IProfilesDownloader profilesDownloader;
        private readonly IMetadataLoader metadataLoader;

        /// <summary>
        /// Created on first use and shared by every single source. SetEmptyMetadata takes the Id
        /// for each new metadata row from it.
        /// </summary>
        private static readonly Lazy<DbSequenceIdHelper> MetadataSequenceIdHelper =
            new Lazy<DbSequenceIdHelper>(() => new DbSequenceIdHelper("Metadatas"));
        
        public virtual IDOPMetadata Metadata
        {
            get
            {
                lock (this.metadataLocker)
                {
                    // Loads only for entities backed by a store row that is not being deleted, and
                    // only once, because of IsLoaded.
                    if (this.EntityState != EntityState.Added &&
                        this.EntityState != EntityState.Deleted &&
                        this.EntityState != EntityState.Detached &&
                        !this.StoreMetadatas.IsLoaded)
                    {
                        this.StoreMetadatas.Load();
                        if (StoreMetadata != null)
                        {
                            // The handler is attached only on this load path, right after the row
                            // arrives from the store.
                            StoreMetadata.MetadataChanged += this.RaiseMetadataChanged;
                        }
                    }
                }

                // Returns null when no metadata row exists.
                return this.StoreMetadata;
            }
        }

        public event MetadataChangedHandler MetadataChanged;
        public event CafStatusChangedEventHandler CafStatusChanged;

        /// <summary>
        /// A null value means "not computed yet". The ModuleDescription getter then rebuilds it on
        /// the next read.
        /// </summary>
        private string moduleDescription;

        /// <summary>
        /// All three services are required. profilesManager supplies matching profiles,
        /// profilesDownloader supplies lens names, and metadataLoader updates the focal ambiguity.
        /// </summary>
        protected EFDOPSingleSource([NotNull] IProfilesManager profilesManager, [NotNull] IProfilesDownloader profilesDownloader, [NotNull] IMetadataLoader metadataLoader)
        {
            this.metadataLocker = new object();

            Should.BePassedArgumentNotNull(profilesManager, "profilesManager", this);
            Should.BePassedArgumentNotNull(profilesDownloader, "profilesDownloader", this);
            Should.BePassedArgumentNotNull(metadataLoader, "metadataLoader", this);

            this.profilesManager = profilesManager;
            this.profilesDownloader = profilesDownloader;
            this.metadataLoader = metadataLoader;
        }

        /// <summary>
        /// Uses the StoreMetadatas collection as a one-to-one link, so the getter returns its first
        /// element or null.
        /// </summary>
        [NotNull]
        public EFDOPMetadata StoreMetadata
        {
            get
            {
                return this.StoreMetadatas.ElementAtOrDefault(0);
            }
            private set
            {
                Should.BePassedArgumentNotNull(value, "StoreMetadata");

                // Metadata can be attached only once. A second assignment throws instead of adding
                // a second row.
                if (this.StoreMetadatas.Count > 0)
                    throw new Exception("metadata already exists.");

                this.StoreMetadatas.Add(value);
                value.SourceId = Id;
            }
        }

        /// <summary>
        /// Lazily computed display text. Setting it to null, as UpdateModuleMatching does, forces
        /// UpdateModuleDescription on the next read.
        /// </summary>
        public string ModuleDescription
        {
            get
            {
                if (this.moduleDescription == null)
                    this.UpdateModuleDescription();

                return this.moduleDescription;
            }
            set
            {
                this.moduleDescription = value;
            }
        }

		/// <summary>
		/// In-memory split of MatchingCafIdList. Once filled, it is not rebuilt if
		/// MatchingCafIdList is later assigned directly.
		/// </summary>
		private string[] matchingCafIds;
		public string[] MatchingCafIds
		{
			get
			{
			    if (matchingCafIds == null)
			    {
			        if (string.IsNullOrEmpty(this.MatchingCafIdList))
			        {
                        matchingCafIds = new string[0];
			        }
			        else
			        {
			            // A value such as "C12;C34" gives the array ["C12", "C34"]. An empty or
			            // null list gives an empty array, never null.
			            matchingCafIds = this.MatchingCafIdList.Split(new[] {';'});
			        }
			    }
                return matchingCafIds;
			}
            // Writes both the cache and the persisted ';'-joined column. Null stores an empty
            // string, and the next read returns an empty array.
            set
			{
                matchingCafIds = value;
			    if (matchingCafIds == null)
			        this.MatchingCafIdList = string.Empty;
                else
                    this.MatchingCafIdList = string.Join(";", this.MatchingCafIds);
			}
		}

        public bool HasInstalledCaf
        {
            get
            {
                // Reads the backing field directly, so it does not raise property notifications.
                return !string.IsNullOrEmpty(this._CafId);
            }
        }
        public bool HasMatchingCafs
        {
            get
            {
                return this.HasInstalledCaf || this.MatchingCafIds.Length > 0;
            }
        }

        /// <summary>
        /// Reading CafAmbiguity may load the ambiguity row from the store.
        /// </summary>
        public bool HasCafAmbiguity
        {
            get
            {
                return this.CafAmbiguity != null;
            }

        }
        /// <summary>
        /// Resolved means several profiles matched and one of them has since been chosen as CafId.
        /// </summary>
        public bool IsCafAmbiguityResolved
        {
            get
            {
                return HasCafAmbiguity && !string.IsNullOrEmpty(CafId);
            }
        }

        public IDopCafAmbiguity CafAmbiguity
        {
            get
            {
                // The same lazy-load rule as Items: Added and Detached entities keep only the
                // reference that is already in memory.
                if (this.EntityState != EntityState.Added &&
                    this.EntityState != EntityState.Detached &&
                    !this.AmbiguityReference.IsLoaded)
                    this.AmbiguityReference.Load();
                return this.Ambiguity;
            }
        }

        /// <summary>
        /// Accepts null or empty to clear the choice, or an id that ContainsMatchingCafId accepts.
        /// It returns true only when CafId actually changed. For example, with MatchingCafIds
        /// ["C12"], passing "C12" while CafId is null sets it and returns true, and passing it
        /// again returns false.
        /// </summary>
        bool IDopSingleSourceSetter.SetCafId(string cafId, bool raiseCafStatusChanged)
        {
            if (string.IsNullOrEmpty(cafId)
                || ContainsMatchingCafId(cafId)
                )
            {
                if (this.CafId != cafId)
                {
                    using (DOPDB.Instance.Lock(DbLockMode.Write))
                    {
                        this.CafId = cafId;
                        // The description and the focal ambiguity depend on CafId, so both are
                        // refreshed under the same write lock.
                        this.UpdateModuleDescription();
                        metadataLoader.UpdateFocalAmbiguity(this);
                    }

                    // The event is raised after the lock is released, so handlers do not run while
                    // the write lock is held.
                    if (raiseCafStatusChanged)
                    {
                        ((IDopSingleSourceSetter)this).RaiseCafStatusChanged();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a blank metadata row stamped with the running product version. It throws if
        /// metadata already exists, because of the StoreMetadata setter.
        /// </summary>
        public void SetEmptyMetadata()
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                this.StoreMetadata = new EFDOPMetadata()
                                         {
                                             Id = MetadataSequenceIdHelper.Value.GetNext(),
                                             CameraBodySoftVersion = Services.Helper.ServiceLocator().GetModule<LandeZa.OpticsPro.Interfaces.IDopProductDescription>().ProductFullVersion,
                                         };
            }
        }

        /// <summary>
        /// A null value deletes the ambiguity row from the context and clears both the reference
        /// and its foreign key. Any other value creates the row if needed and stores the ids in it.
        /// </summary>
        string[] IDopSingleSourceSetter.InstalledCafIds
        {
            set
            {
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    if (value == null)
                    {
                        if (this.Ambiguity != null)
                        {
                            DOPDB.EDMContext.DeleteObject(this.Ambiguity);
                            this.Ambiguity = null;
                            this.CafAmbiguityId = null;
                        }
                    }
                    else
                    {
                        if (this.Ambiguity == null)
                            this.Ambiguity = new EFDOPCafAmbiguity();

                        this.Ambiguity.InstalledCafIds = value;
                    }
                }

            }
        }

        /// <summary>
        /// Prefers the lens name of the chosen or single available CAF from the downloader's list.
        /// Otherwise it falls back to the metadata lens, so Metadata must exist here.
        /// </summary>
        public void UpdateModuleDescription()
        {
            var caf = this.GetInstalledOrAvailableSingleCaf();
            if (!string.IsNullOrEmpty(caf))
            {
                ICafInfos cafInfos = this.profilesDownloader.AvailableCafs.FirstOrDefault(x => x.CafId == caf);

                this.ModuleDescription = cafInfos == null ? this.Metadata.Lens : cafInfos.LensName;
            }
            else
            {
                this.ModuleDescription = this.Metadata.Lens;
            }
        }

        /// <summary>
        /// When the engine is not initialized, no profile lookup is made. The metadata is marked
        /// stale, CafId is cleared without raising CafStatusChanged, and the description is reset.
        /// </summary>
        IProfile IDopSingleSourceSetter.UpdateModuleMatching(IExif exif)
        {
            if (!EngineInitializer.Instance.IsInitialized)
            {
                ((IDOPMetadataSetter)this.Metadata).IsUpToDate = false;
                ((IDopSingleSourceSetter)this).SetCafId(null, false);
                this.ModuleDescription = null;

                return null;
            }

            return this.UpdateModuleMatching(exif);
        }

        /// <summary>
        /// Only metadata with a calibrated body is matched. Otherwise the stored matching state is
        /// left untouched and null is returned.
        /// </summary>
        public IProfile UpdateModuleMatching(IExif exif)
        {
            IProfile matchingProfile = null;

            if (this.Metadata.IsBodyCalibrated)
            {
                IDopSingleSourceSetter singleSource = this;

                bool setIdFailed;
                // SetCafId takes the write lock again inside this block, so the lock must allow
                // the same thread to enter it again.
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    MatchedDBVersion = this.profilesManager.ProfilesListVersion.ToString();
                    // Stores the candidate ids first, because the SetCafId calls below accept only
                    // ids found in this list.
                    this.MatchingCafIds = this.profilesManager.GetProfilesIds(exif);

                    IProfile[] matchingProfiles = this.profilesManager.GetAllMatchingProfiles(exif).ToArray();
                    // Zero matches clear the ambiguity and give no profile. One match clears it
                    // and uses that profile. Two or more record all their ids as an ambiguity, and
                    // a profile is chosen only if the current CafId is one of them. For example,
                    // with profiles A, B, C and CafId "B", B is chosen; with CafId null, none is
                    // chosen.
                    switch (matchingProfiles.Length)
                    {
                        case 0:
                            singleSource.InstalledCafIds = null;
                            break;

                        case 1:
                            singleSource.InstalledCafIds = null;
                            matchingProfile = matchingProfiles[0];
                            break;

                        default:
                            singleSource.InstalledCafIds = matchingProfiles.Select(x => x.Id).ToArray();
                            if (!string.IsNullOrEmpty(CafId))
                            {
                                matchingProfile = matchingProfiles.SingleOrDefault(x => CafId == x.Id);
                            }
                            break;
                    }

                    // Initialization is checked again here, so no profile is returned when the
                    // engine is not ready at this point.
                    if (!EngineInitializer.Instance.IsInitialized)
                    {
                        matchingProfile = null;
                    }

                    // A profile whose data fails to load is treated like no match at all.
                    if (matchingProfile != null && !matchingProfile.LoadData())
                    {
                        matchingProfile = null;
                    }

                    if (matchingProfile != null)
                    {
                        setIdFailed = singleSource.SetCafId(matchingProfile.Id, false);
                    }
                    else
                    {
                        setIdFailed = singleSource.SetCafId(null, false);
                        // Clearing the description makes the next read rebuild it from the
                        // metadata lens or the single matching CAF.
                        this.ModuleDescription = null;
                    }
                }

                // setIdFailed holds SetCafId's result, which is true when CafId changed. The event
                // is therefore raised after a change, or whenever an ambiguity exists, and it is
                // raised outside the write lock.
                if (setIdFailed || this.HasCafAmbiguity)
                {
                    singleSource.RaiseCafStatusChanged();
                }
            }

            return matchingProfile;
        }


        void IDopSingleSourceSetter.RaiseCafStatusChanged()
        {
            var capt = this.CafStatusChanged;
            if (capt != null)
                capt(this);
        }

        /// <summary>
        /// Tries an exact match first. If that fails, it takes the leading c or C followed by
        /// digits from cafId and accepts when any matching id contains that prefix. For example,
        /// "C123_v2" gives "C123", which is accepted if the list has "C123".
        /// </summary>
        private bool ContainsMatchingCafId(string cafId)
        {
            if (MatchingCafIds.Contains(cafId))
                return true;

            var match = CafNameRegex.Match(cafId);
            if (match.Success)
            {
                var id = match.Captures[0].Value;
                // Reads the field, not the property. The call to MatchingCafIds above has already
                // filled it.
                return matchingCafIds.Any(y => y.Contains(id.ToString(CultureInfo.InvariantCulture)));
            }
            return false;
        }

        /// <summary>
        /// Anchored at the start, so a prefix such as "C5" is found only at the beginning of the
        /// id.
        /// </summary>
        private static readonly Regex CafNameRegex = new Regex("^[cC]\\d+", RegexOptions.Compiled | RegexOptions.Singleline);

        private void RaiseMetadataChanged(IDOPMetadata metadata)
        {
            var capt = this.MetadataChanged;
            if (capt != null)
                capt(metadata);
        }

        /// <summary>
        /// Returns CafId when it is set, otherwise the only matching id, otherwise null. For
        /// example, CafId null with matching ["C7", "C9"] gives null, and with ["C7"] gives "C7".
        /// </summary>
        private string GetInstalledOrAvailableSingleCaf()
        {
            return this.CafId != null || this.MatchingCafIds.Length == 1 ? this.CafId ?? this.MatchingCafIds[0] : null;
        }

        #region Primitive Properties
    
        /// <summary>
        /// Chosen CAF id, nullable. It is changed through SetCafId so that the description and the
        /// focal ambiguity stay in step with it.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CafId
        {
            get
            {
                return _CafId;
            }
            set
            {
                this.ReportPropertyChanging("CafId");
                this._CafId = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CafId");
            }
        }
        private string _CafId;
    
        /// <summary>
        /// Profiles list version recorded at the last matching run.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MatchedDBVersion
        {
            get
            {
                return _MatchedDBVersion;
            }
            set
            {
                this.ReportPropertyChanging("MatchedDBVersion");
                this._MatchedDBVersion = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MatchedDBVersion");
            }
        }
        private string _MatchedDBVersion;
    
        /// <summary>
        /// Persisted ';'-separated form of MatchingCafIds. Setting MatchingCafIds keeps both of
        /// them in step.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MatchingCafIdList
        {
            get
            {
                return _MatchingCafIdList;
            }
            set
            {
                this.ReportPropertyChanging("MatchingCafIdList");
                this._MatchingCafIdList = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MatchingCafIdList");
            }
        }
        private string _MatchingCafIdList;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> SidecarNeedsToBeSaved
        {
            get
            {
                return _SidecarNeedsToBeSaved;
            }
            set
            {
                this.ReportPropertyChanging("SidecarNeedsToBeSaved");
                this._SidecarNeedsToBeSaved = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SidecarNeedsToBeSaved");
            }
        }
        private Nullable<bool> _SidecarNeedsToBeSaved;

        #endregion


        #region Navigation Properties
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Sources_0_0", "CafAmbiguities")]
        public EFDOPCafAmbiguity Ambiguity
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPCafAmbiguity>("OpticsProDBModel.FK_Sources_0_0", "CafAmbiguities").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPCafAmbiguity>("OpticsProDBModel.FK_Sources_0_0", "CafAmbiguities").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<EFDOPCafAmbiguity> AmbiguityReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPCafAmbiguity>("OpticsProDBModel.FK_Sources_0_0", "CafAmbiguities");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPCafAmbiguity>("OpticsProDBModel.FK_Sources_0_0", "CafAmbiguities", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Metadatas_0_0", "EFDOPMetadata")]
        public EntityCollection<EFDOPMetadata> StoreMetadatas
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPMetadata>("OpticsProDBModel.FK_Metadatas_0_0", "EFDOPMetadata");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPMetadata>("OpticsProDBModel.FK_Metadatas_0_0", "EFDOPMetadata", value);
                }
            }
        }

        #endregion
    }

    #endregion
}
