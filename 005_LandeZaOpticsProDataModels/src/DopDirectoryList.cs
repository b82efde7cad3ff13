/*
 * Presents one folder as a list of items and keeps that list in step with the folder. The
 * constructor builds two URIs from the directory path: one identifies the list and one is passed
 * to the item factory. It also picks a display name and creates a watcher that monitors the
 * folder. Items sit in a lock-guarded list, and each add or remove call raises at most one
 * CollectionChanged after its locks are released. LoadItems and RefreshItems fill the list from
 * the factory. The delete methods work under the database write lock, and deleting file sources
 * pauses the watcher while the editing service runs.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.Uri;
using PelveNex.DataBinding.Base;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using PelveNex.Logger.Extension;
using PelveNex.Extensibility;
using Solvanex.Analytics.Attributes;
using Solvanex.Analytics.Enums;

namespace LandeZa.OpticsPro.DataModels
{
    [AnalyticsObject(AnalyticsObjectType.DataModel, AnalyticsCoreType.BasicDirectory)]
    public class DopDirectoryList : IEditableDopList, IMonitorableDopList, IAsynchronousLoadingList, IDopDirectoryList
    {
        private readonly IDopDatabaseService databaseService;

        private readonly IDopItemFactory itemsFactory;

        private readonly IDopSelectionManager selectionManager;

        private readonly IEditingService editingService;

        private readonly IDopUri directoryUri;

        private readonly IDopUri itemsUri;

        /// <summary>
        /// Backing store that Items exposes directly; its SyncLock guards the check-then-change
        /// steps in AddItem, AddItems and RemoveItems.
        /// </summary>
        private readonly SafeList<IDopItem> items = new SafeList<IDopItem>(useSafeIterator: true);

        private string name;

        private readonly ISidecarService sidecarService;

        private ListLoadingStatus loadingStatus;

        [AnalyticsPayload(AnalyticsPayloadType.ObjectsCount)]
        public int ItemsCount => items.Count;

        [AnalyticsPayload(AnalyticsPayloadType.Description)]
        [AnalyticsDynamicPayloadValue((int)AnalyticsPayloadType.DirectoryAlbumVirtualOrSmart)]
        public IDopListDescription Description
        {
            get;
            private set;
        }

        [AnalyticsPayload(AnalyticsPayloadType.CreationDate)]
        public DateTime CreationDate
        {
            get;
            private set;
        }

        public IEnumerable<IDopItem> Items => items;

        [AnalyticsPayload(AnalyticsPayloadType.Status)]
        public ListLoadingStatus LoadingStatus
        {
            get
            {
                return loadingStatus;
            }
            set
            {
                // Raises LoadingStatusChanged on every assignment, even when the new status equals
                // the old one.
                loadingStatus = value;
                RaiseLoadingStatusChanged();
            }
        }

        [AnalyticsPayload(AnalyticsPayloadType.ModificationDate)]
        public DateTime ModificationDate
        {
            get;
            private set;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Null, empty or unchanged names are ignored and raise no event. For example,
                // Rename("") keeps the old name but still updates ModificationDate.
                if (!string.IsNullOrEmpty(value) && value != name)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        [AnalyticsPayload(AnalyticsPayloadType.Uri)]
        public IDopUri DopListUri => directoryUri;

        public IDopListWatcher Watcher
        {
            get;
            private set;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public event LoadingStatusChangedEventHandler LoadingStatusChanged;

        /// <summary>
        /// Resolves every dependency from the service locator and passes them to the full
        /// constructor.
        /// </summary>
        internal DopDirectoryList(IDopUri directoryUri, IDopListDescription description)
            : this(directoryUri, description, Services.Helper.ServiceLocator().GetService<ISidecarService>(), Services.Helper.ServiceLocator().GetService<IDopDatabaseService>(), Services.Helper.ServiceLocator().GetModule<IDopItemFactory>(), Services.Helper.ServiceLocator().GetModule<IDopFileSourceHandler>(), Services.Helper.ServiceLocator().GetModule<IMetadataLoader>(), Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>(), Services.Helper.ServiceLocator().GetService<IEditingService>())
        {
        }

        /// <summary>
        /// Each service argument must be non-null or an ArgumentNullException names it; description
        /// is stored as given.
        /// </summary>
        internal DopDirectoryList(IDopUri directoryUri, IDopListDescription description, ISidecarService sidecarService, IDopDatabaseService databaseService, IDopItemFactory itemsFactory, IDopFileSourceHandler dopFileSourceHandler, IMetadataLoader metadataLoader, IDopSelectionManager selectionManager, IEditingService editingService)
        {
            if (sidecarService == null)
            {
                throw new ArgumentNullException("sidecarService");
            }
            if (databaseService == null)
            {
                throw new ArgumentNullException("databaseService");
            }
            if (itemsFactory == null)
            {
                throw new ArgumentNullException("itemsFactory");
            }
            if (dopFileSourceHandler == null)
            {
                throw new ArgumentNullException("dopFileSourceHandler");
            }
            if (metadataLoader == null)
            {
                throw new ArgumentNullException("metadataLoader");
            }
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }
            if (editingService == null)
            {
                throw new ArgumentNullException("editingService");
            }
            Description = description;
            CreationDate = DateTime.UtcNow;
            ModificationDate = CreationDate;
            // The list's own URI uses the dopdirectorylist scheme over the directory path; Equals
            // compares lists by this URI.
            this.directoryUri = new DopUri("dopdirectorylist", directoryUri.ToWindowsPath());
            this.sidecarService = sidecarService;
            this.databaseService = databaseService;
            this.selectionManager = selectionManager;
            this.editingService = editingService;
            this.itemsFactory = itemsFactory;
            string directoryPath = directoryUri.ToWindowsPath();
            // Query mode=directory marks this as the URI handed to the item factory by LoadItems
            // and RefreshItems.
            itemsUri = new DopUri("dopinputitem", directoryPath, new DopUriQuery("mode", "directory"));
            // The display name comes from the DisplayName query value, else the last path segment,
            // else the whole path. For a root such as C:\ Path.GetFileName returns an empty
            // string, so the full path becomes the name.
            string displayName = directoryUri.GetQueryValue("DisplayName");
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = Path.GetFileName(directoryPath);
                if (string.IsNullOrEmpty(displayName))
                {
                    displayName = directoryPath;
                }
            }
            Name = displayName;
            // Created last, once every field it may reach through this list has been assigned.
            Watcher = new DopDirectoryListWatcher(this, this.itemsFactory, this.databaseService, dopFileSourceHandler, metadataLoader);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void RaiseLoadingStatusChanged()
        {
            this.LoadingStatusChanged?.Invoke(this);
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            this.CollectionChanged?.Invoke(this, args);
        }

        public void Rename(string newName)
        {
            ModificationDate = DateTime.UtcNow;
            Name = newName;
        }

        public void RefreshItems()
        {
            // ToList takes one snapshot of the factory's output, so both Except calls see the same
            // items and the factory is enumerated only once.
            IEnumerable<IDopItem> dopItems = itemsFactory.CreateDopItems(itemsUri).ToList();
            // Except is deferred, so this set is computed inside RemoveItems after AddItems has
            // run. The items just added are in dopItems and so stay excluded.
            IEnumerable<IDopItem> itemsToRemove = items.Except(dopItems);
            IEnumerable<IDopItem> itemsToAdd = dopItems.Except(this.items);
            // Adding before removing means the two changes arrive as separate Add and Remove
            // events, with up to two events per refresh.
            AddItems(itemsToAdd);
            RemoveItems(itemsToRemove);
        }

        public bool Contains(IDopItem item)
        {
            return items.Contains(item);
        }

        public void AddItem(IDopItem item)
        {
            bool itemAdded = false;
            // The upgradable read lock keeps other writers out between the Contains check and the
            // Add; the write lock is taken only when the item is new.
            using (this.items.SyncLock.ReadUpgradableLock())
            {
                if (!this.items.Contains(item))
                {
                    // Evaluates the Settings getter, discarding its value, while only the
                    // upgradable lock is held.
                    _ = item.Settings;
                    using (this.items.SyncLock.WriteLock())
                    {
                        this.items.Add(item);
                        itemAdded = true;
                    }
                }
            }
            // Raised after both locks are released, so handlers run without the list lock held.
            if (itemAdded)
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            }
        }

        public int AddItems(IEnumerable<IDopItem> items)
        {
            // Snapshots the argument so it is enumerated exactly once.
            IEnumerable<IDopItem> requestedItems = items.ToArray();
            IDopItem[] newItems;
            using (this.items.SyncLock.ReadUpgradableLock())
            {
                // Filters only against the existing list. The return value counts what was
                // actually added: requesting [a, b] when a is present adds b and returns 1.
                newItems = requestedItems.Where((IDopItem item) => !this.items.Contains(item)).ToArray();
                using (this.items.SyncLock.WriteLock())
                {
                    foreach (IDopItem item in newItems)
                    {
                        this.items.Add(item);
                    }
                }
            }
            // No event is raised when nothing was new.
            if (newItems.Length != 0)
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItems));
            }
            return newItems.Length;
        }

        /// <summary>
        /// Removal is always permitted for this list.
        /// </summary>
        public bool CanRemove()
        {
            return true;
        }

        public void RemoveItem(IDopItem item)
        {
            // The event fires only if Remove reports that the item was present.
            if (items.Remove(item))
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
            }
        }

        public void RemoveItems(IEnumerable<IDopItem> items)
        {
            IEnumerable<IDopItem> requestedItems = items.ToArray();
            IDopItem[] removedItems;
            using (this.items.SyncLock.ReadUpgradableLock())
            {
                // Only items currently in the list are removed, and only those are reported in the
                // single Remove event.
                removedItems = requestedItems.Where((IDopItem item) => this.items.Contains(item)).ToArray();
                using (this.items.SyncLock.WriteLock())
                {
                    foreach (IDopItem item in removedItems)
                    {
                        this.items.Remove(item);
                    }
                }
            }
            if (removedItems.Length != 0)
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems));
            }
        }

        /// <summary>
        /// Dropping is not supported: CanDrop always refuses and Drop does nothing.
        /// </summary>
        public bool CanDrop(IDropData dropData)
        {
            return false;
        }

        public void Drop(IDropData dropData)
        {
        }

        /// <summary>
        /// Null is never equal, the same instance always is, and otherwise two lists are equal when
        /// their list URIs match, such as two lists over the same directory.
        /// </summary>
        public bool Equals(IDopList other)
        {
            if (other != null)
            {
                if (other != this)
                {
                    return DopListUri.Equals(other.DopListUri);
                }
                return true;
            }
            return false;
        }

        public void LoadItems(CancellationToken cancellationToken)
        {
            // The token is checked before each item is taken, so cancellation stops the factory
            // enumeration without throwing. Items already added stay, each having raised its own
            // Add event.
            foreach (IDopItem item in itemsFactory.CreateDopItems(itemsUri).TakeWhile((IDopItem newItem) => !cancellationToken.IsCancellationRequested))
            {
                AddItem(item);
            }
        }

        public void DeleteFileSources(IEnumerable<IDopItem> dopItems)
        {
            // Only input items that have a source qualify; this lazy filter is evaluated inside
            // the database write lock.
            IEnumerable<IDopItem> inputItems = dopItems.Where((IDopItem dopItem) => dopItem is IDopInputItem && dopItem.Source != null);
            List<IDopFileSource> sourcesToDelete = new List<IDopFileSource>();
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                foreach (IDopItem item in inputItems)
                {
                    // A source already queued is skipped, so later items sharing it raise no
                    // ItemDeleting. If a handler cancels, the source is not queued, and the next
                    // item with that source is asked again.
                    if (!sourcesToDelete.Contains(item.Source))
                    {
                        CancelEventArgs cancelEventArgs = new CancelEventArgs();
                        item.RaiseItemDeleting(cancelEventArgs);
                        if (!cancelEventArgs.Cancel)
                        {
                            sourcesToDelete.Add(item.Source as IDopFileSource);
                        }
                    }
                }
            }
            // Hooks are attached before DeleteSources, so the watcher stops when editing starts
            // and restarts when it finishes. Each handler detaches itself, so each one fires once
            // per call.
            editingService.EditingServiceStarted += StopMonitoring;
            editingService.EditingServiceFinished += StartMonitoring;
            editingService.DeleteSources(sourcesToDelete);
        }

        private void StopMonitoring()
        {
            editingService.EditingServiceStarted -= StopMonitoring;
            Watcher.StopMonitoring();
        }

        private void StartMonitoring()
        {
            editingService.EditingServiceFinished -= StartMonitoring;
            Watcher.StartMonitoring();
        }

        public void DeleteVirtualCopies(IEnumerable<IDopItem> itemsToDelete)
        {
            // Everything runs under the database write lock and inside one selection-manager
            // transaction.
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                try
                {
                    using (selectionManager.BeginTransaction())
                    {
                        List<IDopSource> affectedSources = new List<IDopSource>();
                        // For each input item with a source, its source is recorded, the item is
                        // removed from this list (raising Remove) and the item is deleted from the
                        // EF context.
                        foreach (IDopItem inputItem in from dopItem in itemsToDelete
                                                       where dopItem is IDopInputItem && dopItem.Source != null
                                                       select dopItem)
                        {
                            affectedSources.Add(inputItem.Source);
                            RemoveItem(inputItem);
                            DOPDB.EDMContext.DeleteObject(inputItem);
                        }
                        // With auto-save on, sidecars are rewritten for affected file sources that
                        // still list an EF input item. promptForOverwrite is passed by ref, so its
                        // state carries from one save to the next.
                        if (sidecarService.AutoSaveSidecars)
                        {
                            bool promptForOverwrite = false;
                            foreach (IDopSource source in affectedSources)
                            {
                                if (source is IDopFileSource && source.Items.OfType<EFDOPInputItem>().Any())
                                {
                                    sidecarService.SaveForFileSource((IDopFileSource)source, ref promptForOverwrite);
                                }
                            }
                        }
                        // The database is saved once, after all deletions and sidecar writes.
                        databaseService.SaveDatabase();
                    }
                }
                catch (Exception ex)
                {
                    DataModelsLogExtension.DataModels(PelveNex.Logger.Extension.Log.Helper).Error(ex, "Error in DeleteVirtualCopies");
                }
            }
        }
    }
}
