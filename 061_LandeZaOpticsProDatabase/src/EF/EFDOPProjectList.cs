/*
 * Keeps a project list as an Entity Framework entity whose persisted rows live in the ProjectItems
 * relationship, alongside an in-memory `items` list that views and Contains read. Adds and removes
 * change ProjectItems first, under an upgradable-read lock that upgrades to a write lock, and only
 * after the locks are released do they touch `items`. The interface wrappers then stamp
 * ModificationDate and raise CollectionChanged. LoadItems rebuilds `items` from the database: it
 * clears and resets, lazily loads rows and their sources, then loads metadata for each file item.
 * Drop builds items from dropped file paths, skips sources already in the project, adds the rest
 * and saves.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

using Solvanex.Analytics.Attributes;
using Solvanex.Analytics.Interfaces;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.DataBinding.Base;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Aspects;
using PostSharp.ImplementationDetails_72b02ac8;
using System.Runtime.Serialization;


namespace LandeZa.OpticsPro.Database.EF
{
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBModel", Name = "EFDOPProjectList")]
    [DataContractAttribute(IsReference = true)]
    [KnownType(typeof(EFDOPExternalSelection))]
    public partial class EFDOPProjectList : EntityObject, IEditableDopList, IDopList, INotifyCollectionChanged,
                                     INotifyPropertyChanged, IEquatable<IDopList>,
                                     IDeletableDopList, IDopProjectList, IAsynchronousLoadingList, IAnalyticsObject
    {
        /// <summary>
        /// Static, so a single lock serializes lazy relationship loading across every project list
        /// instance, not just this one.
        /// </summary>
        private static readonly object LoadLocker = new object();
        private readonly IDopItemFactory itemsFactory;
        private readonly IMetadataLoader metadataLoader;
        private readonly ICommandDataChecker commandDataChecker;
        /// <summary>
        /// In-memory view returned by Items and checked by Contains; it fills only through
        /// LoadItems and successful adds, so it can be empty while ProjectItems already has rows.
        /// </summary>
        private readonly SafeList<IDopItem> items = new SafeList<IDopItem>(true);
        /// <summary>
        /// Built lazily from Name and Id by DopListUri and replaced only by Rename.
        /// </summary>
        private IDopUri dopListUri;
        private ListLoadingStatus loadingStatus;

        /// <summary>
        /// Runs before any instance constructor, so ProjectListAnalytics is initialized before
        /// InitializeAspectInstances calls CreateInstance on its members.
        /// </summary>
        static EFDOPProjectList()
        {
            ProjectListAnalytics.Initialize();
        }
        
        /// <summary>
        /// Resolves the three dependencies from the service locator; CreateEFDOPProjectList goes
        /// through this path.
        /// </summary>
        public EFDOPProjectList() : 
            this(Services.Helper.ServiceLocator().
                GetModule<IDopItemFactory>(), 
                Services.Helper.ServiceLocator().
                GetModule<IMetadataLoader>(), 
                Services.Helper.ServiceLocator().
                GetModule<ICommandDataChecker>())
        {            
        }

        public EFDOPProjectList(IDopItemFactory itemsFactory, IMetadataLoader metadataLoader,
                                ICommandDataChecker commandDataChecker)
        {
            // Aspects are created before the argument checks, so they exist even on the path that
            // throws.
            InitializeAspectInstances();

            if (itemsFactory == null)
                throw new ArgumentNullException("itemsFactory");
            if (metadataLoader == null)
                throw new ArgumentNullException("metadataLoader");
            if (commandDataChecker == null)
                throw new ArgumentNullException("commandDataChecker");

            this.itemsFactory = itemsFactory;
            this.metadataLoader = metadataLoader;
            this.commandDataChecker = commandDataChecker;
        }
      
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #region IDopList Implementation

        /// <summary>
        /// Returns the live in-memory list without triggering any database load, unlike ItemsCount.
        /// </summary>
        public IEnumerable<IDopItem> Items
        {
            get { return items; }
        }

        public IDopUri DopListUri
        {
            get
            {
                // Once built, the URI keeps the Name and Id it was built from until Rename
                // replaces it.
                if (dopListUri == null)
                {
                    dopListUri = CreateUri(Name);
                }

                return dopListUri;
            }
        }

        public int ItemsCount
        {
            get
            {
                // Loads the relationship first, then counts database rows, so rows with a null
                // item or a non-file source are counted here but never appear in Items.
                LoadItemsIfNeeded();
                using (DOPDB.Instance.Lock(DbLockMode.Read))
                {
                    return ProjectItems.Count;
                }
            }
        }

        public IDopListDescription Description { get; set; }

        public void RefreshItems()
        {
            // A default token can never be cancelled, so the reload always runs to the end.
            LoadItems(new CancellationToken());
        }

        public bool Contains(IDopItem item)
        {
            return items.Contains(item);
        }

        public void Rename(string newName)
        {
            // if dopListUri contains Name, then changed Uri also
            if (DopListUri.ToWindowsPath().Contains(Name))
            {
                // Reached only when the current URI's Windows path still contains the old name;
                // otherwise the old URI is kept as it is. The new URI keeps the same Id query.
                var newUri = CreateUri(newName);
                if (string.IsNullOrEmpty(newUri.ToWindowsPath()))
                {
                    // Thrown before Name or the URI change, so a rejected name leaves the list
                    // untouched.
                    throw new FormatException(string.Format("Invalid project name: {0}", newName));
                }
                dopListUri = newUri;
            }

            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                Name = newName;
                UpdateModificationDate();
            }
        }

        public void Delete()
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                // Only marks the entity as deleted in the context; nothing is written until the
                // context saves.
                DOPDB.EDMContext.Projects.DeleteObject(this);
            }
        }

        #endregion

        #region IEditableDopList Implementation
        void IEditableDopList.AddItem(IDopItem item)
        {
            // A duplicate add returns false here, so it changes no date and raises no event.
            if (AddItem(item))
            {
                UpdateModificationDate();
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            }
        }

        int IEditableDopList.AddItems(IEnumerable<IDopItem> items)
        {
            // The input is snapshotted first, and AddItem runs as a side effect while the second
            // ToArray enumerates. Example: [a, b, a] with neither present adds a and b, rejects
            // the second a, raises one Add event for [a, b] and returns 2.
            var itemsArray = items.ToArray().Where(AddItem).ToArray();
            if (itemsArray.Length > 0)
            {
                    UpdateModificationDate();
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(
                            NotifyCollectionChangedAction.Add, itemsArray));
            }
            return itemsArray.Length;
        }

        bool IEditableDopList.CanRemove()
        {
            // Removal is always allowed for project lists.
            return true;
        }

        void IEditableDopList.RemoveItem(IDopItem item)
        {
            if (RemoveItem(item))
            {
                    UpdateModificationDate();
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs
                    (NotifyCollectionChangedAction.Remove, item));
            }
        }

        void IEditableDopList.RemoveItems(IEnumerable<IDopItem> items)
        {
            // Same filter-with-side-effect pattern as AddItems; only items actually removed appear
            // in the single Remove event.
            var itemsArray = items.ToArray().Where(RemoveItem).ToArray();
            if (itemsArray.Length > 0)
            {
                    UpdateModificationDate();
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(
                            NotifyCollectionChangedAction.Remove, itemsArray));
            }
        }

        #endregion

        #region IDopDropTarget implementation

        public bool CanDrop(IDropData dropData)
        {
            // Requires the data to be a string array and at least one path the checker reports as
            // a supported image file.
            return dropData.Data is string[] && commandDataChecker.GetSupportedImageFiles(dropData).Any();
        }

        public void Drop(IDropData dropData)
        {
            if (CanDrop(dropData))
            {
                List<IDopItem> toImportDopItems = new List<IDopItem>();

                // Test if source is a files or folders => we get from info of source drop
                var filePaths = dropData.Data as string[];
                if (filePaths != null)             
                {
                    foreach (var path in filePaths)
                    {
                        // Only existing files are imported, so a dropped folder contributes
                        // nothing and its contents are not scanned.
                        if (File.Exists(path) && !Directory.Exists(path))
                        {
                            var uri = new DopUri("dopinputitem", path, new DopUriQuery("mode","file"));
                            // A null result means this path adds no items.
                            var items = itemsFactory.CreateDopItems(uri);
                            if (items != null)
                            {
                                IEnumerable<EFDOPProjectItem> projectItemsFrozen;
                                using (DOPDB.Instance.Lock(DbLockMode.Read))
                                {
                                    // The snapshot is taken per file, so the filter lambda below
                                    // runs without holding the database lock.
                                    projectItemsFrozen = ProjectItems.ToArray(); //For cache
                                }

                                // note: there's potential deadlock issue when test in lambda
                                // so we have to put it at right place
                                // here we don't want to insert cached one

                                toImportDopItems.AddRange(items.Where(itemDrop =>
                                    !projectItemsFrozen.Any(itemCopy => itemCopy.Item != null &&
                                                                       itemCopy.Item.Source == itemDrop.Source)
                                    ));
                            }
                        }
                    }
                    ((IEditableDopList)this).AddItems(toImportDopItems);

                    // Saved once after all paths are processed, even when AddItems added nothing.
                    DOPDB.Instance.SaveChanges();
                }
            }
        }

        #endregion

        #region IAsynchronousLoadingList Implementation

        public event LoadingStatusChangedEventHandler LoadingStatusChanged;

        public ListLoadingStatus LoadingStatus
        {
            get { return loadingStatus; }
            set
            {
                // Raises the event on every assignment, including when the status does not change.
                loadingStatus = value;
                RaiseLoadingStatusChanged();
            }
        }

        public void LoadItems(CancellationToken cancellationToken)
        {
            items.Clear();
            // Clearing and resetting first makes listeners drop the old view; a cancellation after
            // this point leaves the list empty or partly filled.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            LoadItemsAndSourcesIfNeeded(cancellationToken);

            if (cancellationToken.IsCancellationRequested)
                return;

            IEnumerable<IDopItem> dopItems;
            using (DOPDB.Instance.Lock(DbLockMode.Read))
            {
                // Only non-null items whose Source is a file source are kept. Example: 5 rows with
                // one null item and one non-file source yield 3 items here, while ItemsCount still
                // reports 5.
                dopItems =ProjectItems.Select(p => p.Item).Where(i => i != null && i.Source is IDopFileSource).ToArray<IDopItem>();
            }

            foreach (var i in dopItems)
            {
                if (cancellationToken.IsCancellationRequested)
                    return;

                // Metadata for each item is loaded under its own upgradable-read lock, so the lock
                // is released between items.
                using (DOPDB.Instance.Lock(DbLockMode.UpgradableRead))
                {
                    try
                    {
                        metadataLoader.Load((IDopFileSource)i.Source);
                    }
                    catch (Exception ex)
                    {
                        // A metadata failure is logged as a warning, and the item is still added
                        // below.
                        Log.Helper.Database().Warn(ex, "Error loading metadata for file {0}",
                            ((IDopFileSource)i.Source).FullPath);
                    }
                }

                var dopVirtualSettings = i.Settings;

                items.Add(i);
                // Each item raises its own Add event, in contrast to the batch events of AddItems.
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, i));
            }
        }

        #endregion

#region IEquatable<IDopFile> implementation

        public bool Equals(IDopList other)
        {
            // A null argument gives false; otherwise lists are equal if they are the same object
            // or their URIs are equal, which for two instances with the same Name and Id holds.
            return other != null && (ReferenceEquals(other, this) || other.DopListUri.Equals(DopListUri));
        }

        #endregion

#region Utils

        IDopUri CreateUri(string name)
        {
            // Example: name "Summer" with Id 42 gives path "localhost/Summer" with query Id=42.
            return new DopUri("dopprojectlist", string.Format("localhost/{0}", name), new DopUriQuery("Id", Id.ToString()));
        }

        void LoadItemsIfNeeded()
        {
            // The static lock keeps two threads from loading the same relationship at once; the
            // database read lock is taken inside it.
            lock (LoadLocker)
            {
                using (DOPDB.Instance.Lock(DbLockMode.Read))
                {
                    if (!ProjectItems.IsLoaded)
                    {
                        // PreserveChanges keeps locally modified entries in the context instead of
                        // overwriting them with store values.
                        ProjectItems.Load(MergeOption.PreserveChanges);
                    }
                }
            }
        }

        void LoadItemsAndSourcesIfNeeded(CancellationToken cancellationToken)
        {
            // LoadItemsIfNeeded below takes LoadLocker again; C# Monitor locks are re-entrant, so
            // the same thread does not block on itself.
            lock (LoadLocker)
            {
                using (DOPDB.Instance.Lock(DbLockMode.Read))
                {
                    LoadItemsIfNeeded();
                    foreach (var p in ProjectItems)
                    {
                        // A cancellation here leaves later rows' references unloaded; LoadItems
                        // checks the same token right after and stops.
                        if (cancellationToken.IsCancellationRequested)
                            return;

                        if (!p.ItemReference.IsLoaded)
                        {
                            // Each row's item is loaded first, because the store-source load below
                            // goes through that item.
                            p.ItemReference.Load(MergeOption.PreserveChanges);
                        }

                        // A project row with no item has no store source to load, so it is skipped.
                        if (p.Item == null)
                            continue;

                        if (!p.Item.StoreSourceReference.IsLoaded)
                        {
                            p.Item.StoreSourceReference.Load(MergeOption.PreserveChanges);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The duplicate check is by item reference. SingleOrDefault throws if more than one row
        /// already holds the item, and the cast requires an EFDOPItem.
        /// </summary>
        bool AddItem(IDopItem item)
        {
            var result = false;

            using (DOPDB.Instance.Lock(DbLockMode.UpgradableRead))
            {
                if (ProjectItems.SingleOrDefault(pi => pi.Item == item)== null)
                {
                    using (DOPDB.Instance.Lock(DbLockMode.Write))
                    {
                        // InsertionOrder is one past the current row count; for example, with 3
                        // rows the new row gets 4.
                        var projectItem = new EFDOPProjectItem
                        {
                            ItemId = ((EFDOPItem)item).Id,
                            InsertionOrder = ProjectItems.Count + 1
                        };
                        ProjectItems.Add(projectItem);
                        result = true;
                    }
                }
            }

            // add item after finish read & write from db
            if (result)
            {                
                    // The in-memory list changes only after the database locks are released and
                    // only when a row was actually added.
                    items.Add(item);                
            }
            return result;
        }

        /// <summary>
        /// Mirrors AddItem: it finds the row by item reference, removes it under a write lock and
        /// reports EntityCollection.Remove's result.
        /// </summary>
        bool RemoveItem(IDopItem item)
        {
            var result = false;
            using (DOPDB.Instance.Lock(DbLockMode.UpgradableRead))
            {
                var projectItem = ProjectItems.SingleOrDefault(pi => pi.Item == item);
                if (projectItem != null)
                {
                    using (DOPDB.Instance.Lock(DbLockMode.Write))
                    {
                        result=ProjectItems.Remove(projectItem);
                    }
                }
            }

            // remove item after finish read & write from db
            if (result)
            {                
                    // Like AddItem, this updates the in-memory list outside the database locks.
                    items.Remove(item);             
            }
            return result;
        }

        void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var handler = this.CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        void RaiseLoadingStatusChanged()
        {
            var handler = LoadingStatusChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        void UpdateModificationDate()
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                // Stored in UTC.
                this.ModificationDate = DateTime.UtcNow;
            }
        }
        
#endregion
        /// <summary>
        /// Create a new EFDOPProjectList object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="creationDate">Initial value of the CreationDate property.</param>
        /// <param name="modificationDate">Initial value of the ModificationDate property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="outputSettings">Initial value of the OutputSettings property.</param>
        public static EFDOPProjectList CreateEFDOPProjectList(global::System.Int64 id, global::System.DateTime creationDate, global::System.DateTime modificationDate, global::System.String name, global::System.String outputSettings)
        {
            // The parameterless constructor is used, so dependencies come from the service
            // locator, and each setter below reports property changes.
            EFDOPProjectList eFDOPProjectList = new EFDOPProjectList();
            eFDOPProjectList.Id = id;
            eFDOPProjectList.CreationDate = creationDate;
            eFDOPProjectList.ModificationDate = modificationDate;
            eFDOPProjectList.Name = name;
            eFDOPProjectList.OutputSettings = outputSettings;
            return eFDOPProjectList;
        }
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Only Id skips notification when the value is unchanged; the other scalar setters
                // always report.
                if (_Id != value)
                {
                    OnIdChanging(value);
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                    OnIdChanged();
                }
            }
        }
        private global::System.Int64 _Id;
        partial void OnIdChanging(global::System.Int64 value);
        partial void OnIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime CreationDate
        {
            get
            {
                return _CreationDate;
            }
            set
            {
                OnCreationDateChanging(value);
                ReportPropertyChanging("CreationDate");
                _CreationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CreationDate");
                OnCreationDateChanged();
            }
        }
        private global::System.DateTime _CreationDate;
        partial void OnCreationDateChanging(global::System.DateTime value);
        partial void OnCreationDateChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime ModificationDate
        {
            get
            {
                return _ModificationDate;
            }
            set
            {
                OnModificationDateChanging(value);
                ReportPropertyChanging("ModificationDate");
                _ModificationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ModificationDate");
                OnModificationDateChanged();
            }
        }
        private global::System.DateTime _ModificationDate;
        partial void OnModificationDateChanging(global::System.DateTime value);
        partial void OnModificationDateChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                // Passing false as isNullable makes a null name be rejected instead of stored.
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String OutputSettings
        {
            get
            {
                return _OutputSettings;
            }
            set
            {
                OnOutputSettingsChanging(value);
                ReportPropertyChanging("OutputSettings");
                _OutputSettings = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("OutputSettings");
                OnOutputSettingsChanged();
            }
        }
        private global::System.String _OutputSettings;
        partial void OnOutputSettingsChanging(global::System.String value);
        partial void OnOutputSettingsChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_ProjectsItems_0_0", "ProjectsItems")]
        public EntityCollection<EFDOPProjectItem> ProjectItems
        {
            get
            {
                // Rows are reached through the named relationship rather than a field.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPProjectItem>("OpticsProDBModel.FK_ProjectsItems_0_0", "ProjectsItems");
            }
            set
            {
                // Assigning null is ignored, so the existing collection stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPProjectItem>("OpticsProDBModel.FK_ProjectsItems_0_0", "ProjectsItems", value);
                }
            }
        }

        #endregion
        #region Methods

        #region IAnalyticsObject Interface

#pragma warning disable 1591

        void IAnalyticsObject.RegisterPayload(string key, object value)
        {
            ((IAnalyticsObject)this.objectAspect).RegisterPayload(key, value);        
        }

        void IAnalyticsObject.RegisterDynamicPayload(string key, Func<object> getter)
        {
            ((IAnalyticsObject)this.objectAspect).RegisterDynamicPayload(key, getter);        
        }

        IDictionary<string, object> IAnalyticsObject.GetAnalyticsPayload()
        {
            return ((IAnalyticsObject)this.objectAspect).GetAnalyticsPayload();
        }

#pragma warning restore 1591

#endregion
#region Aspect Linkage

        [NonSerialized]
        private AnalyticsPayloadAttribute payloadAspect;

        [NonSerialized]
        private AnalyticsObjectAttribute objectAspect;

        [NonSerialized]
        private AnalyticsDynamicPayloadValueAttribute dynamicPayloadAspect;

        protected virtual void InitializeAspects()
        {
            InitializeAspectInstances();
        }

        private void InitializeAspectInstances()
        {
            // The object aspect is created and initialized first; the dynamic and payload aspects
            // take this instance as advice arguments and are initialized after both are created.
            objectAspect = (AnalyticsObjectAttribute)ProjectListAnalytics.ProjectListObject.CreateInstance(null);
            objectAspect.RuntimeInitializeInstance();
            dynamicPayloadAspect = (AnalyticsDynamicPayloadValueAttribute)ProjectListAnalytics.ItemsCountDynamicValue.CreateInstance(new AdviceArgs(this));
            payloadAspect = (AnalyticsPayloadAttribute)ProjectListAnalytics.ProjectListPayload.CreateInstance(new AdviceArgs(this));
            dynamicPayloadAspect.RuntimeInitializeInstance();
            payloadAspect.RuntimeInitializeInstance();
        }

        /// <summary>
        /// The aspect fields are not serialized and constructors are not run during
        /// deserialization, so the aspects are rebuilt here before the data is filled in.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializing(StreamingContext streamingContext)
        {
            InitializeAspectInstances();
        }

        protected new virtual object MemberwiseClone()
        {
            // The shallow copy would share the original's aspects, so the clone gets fresh ones.
            // Only the object and payload aspects receive OnCloned from their originals.
            var clone = (EFDOPProjectList)base.MemberwiseClone();
            clone.InitializeAspectInstances();
            clone.objectAspect.OnCloned(objectAspect);
            clone.payloadAspect.OnCloned(payloadAspect);
            return clone;
        }

#endregion

        #endregion
    }
}
