using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PelveNex.DataBinding.Base;

namespace PelveNex.DataBinding.Bindings
{
    /// <summary>
    /// A lockable list that can be bound and sorted. Every change notice goes through
    /// OnListChangedInternal, which raises it on the synchronization context the list was created
    /// on; subclasses may route it elsewhere first.
    /// In Buffered mode, single changes raise no ListChanged: the first one raises
    /// ListChangedPreBuffered, and RaiseListChangedBuffered later raises one Reset notice followed
    /// by ListChangedPostBuffered.
    /// </summary>
    public class SortableBindingList<TItem> : SafeList<TItem>, IBindingList, IAddNew
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        private readonly object _bufferedLock = new object();
        private bool _preBufferedRaised;

        private ListChangedEventMode _listChangedEventMode = ListChangedEventMode.Immediate;

        private bool _isSorted;
        private PropertyDescriptor _sortProperty;
        private ListSortDirection _sortDirection = ListSortDirection.Ascending;

        public event ListChangedEventHandler ListChanged;

        public event ListChangedPreEventHandler ListChangedPre;

        public event ListChangedPostEventHandler ListChangedPost;

        public event ListChangedPreBufferedEventHandler ListChangedPreBuffered;

        public event ListChangedPostBufferedEventHandler ListChangedPostBuffered;

        public event AddingNewEventHandler AddingNew;

        public ListChangedEventMode ListChangedEventMode
        {
            get { return _listChangedEventMode; }
            set { _listChangedEventMode = value; }
        }

        //--- Change notices

        protected void RaiseListChanged(ListChangedEventArgs e)
        {
            if (_listChangedEventMode == ListChangedEventMode.Buffered) {
                ListChangedPreBufferedEventHandler preBuffered = null;
                lock (_bufferedLock) {
                    if (!_preBufferedRaised) {
                        _preBufferedRaised = true;
                        preBuffered = ListChangedPreBuffered;
                    }
                }
                if (preBuffered != null) {
                    OnListChangedInternal(RaisePreBufferedCallback(e.ListChangedType), preBuffered);
                }
                return;
            }
            OnListChangedInternal(RaiseListChangedCallback, e);
        }

        /// <summary>
        /// Always raises one Reset notice, between ListChangedPreBuffered (unless a held-back
        /// change already raised it) and ListChangedPostBuffered.
        /// </summary>
        protected void RaiseListChangedBuffered()
        {
            bool preBufferedRaised;
            lock (_bufferedLock) {
                preBufferedRaised = _preBufferedRaised;
                _preBufferedRaised = false;
            }
            ListChangedPreBufferedEventHandler preBuffered = ListChangedPreBuffered;
            if (!preBufferedRaised && preBuffered != null) {
                OnListChangedInternal(RaisePreBufferedCallback(ListChangedType.Reset), preBuffered);
            }
            OnListChangedInternal(RaiseListChangedCallback, new ListChangedEventArgs(ListChangedType.Reset, -1));
            ListChangedPostBufferedEventHandler postBuffered = ListChangedPostBuffered;
            if (postBuffered != null) {
                OnListChangedInternal(RaisePostBufferedCallback, postBuffered);
            }
        }

        /// <summary>
        /// Forgets the changes held back in Buffered mode, so the next one raises
        /// ListChangedPreBuffered again.
        /// </summary>
        protected void ClearListChangedBuffered()
        {
            lock (_bufferedLock) {
                _preBufferedRaised = false;
            }
        }

        /// <summary>
        /// Runs d(state) on the creating synchronization context, waiting for it, or at once when
        /// there is none or the caller is already on it.
        /// </summary>
        protected virtual void OnListChangedInternal(SendOrPostCallback d, object state)
        {
            if (_synchronizationContext == null || _synchronizationContext == SynchronizationContext.Current) {
                d(state);
            }
            else {
                _synchronizationContext.Send(d, state);
            }
        }

        private void RaiseListChangedCallback(object state)
        {
            ListChangedEventArgs e = (ListChangedEventArgs)state;
            ListChangedPreEventHandler listChangedPre = ListChangedPre;
            if (listChangedPre != null) {
                listChangedPre(this, e);
            }
            ListChangedEventHandler listChanged = ListChanged;
            if (listChanged != null) {
                listChanged(this, e);
            }
            ListChangedPostEventHandler listChangedPost = ListChangedPost;
            if (listChangedPost != null) {
                listChangedPost(this, e);
            }
        }

        private SendOrPostCallback RaisePreBufferedCallback(ListChangedType listChangedType)
        {
            return state => ((ListChangedPreBufferedEventHandler)state)(this, listChangedType);
        }

        private void RaisePostBufferedCallback(object state)
        {
            ((ListChangedPostBufferedEventHandler)state)(this, ListChangedType.Reset);
        }

        /// <summary>
        /// Drops every subscriber of the list's change and AddingNew events.
        /// </summary>
        protected void ResetAllEvents()
        {
            ListChanged = null;
            ListChangedPre = null;
            ListChangedPost = null;
            ListChangedPreBuffered = null;
            ListChangedPostBuffered = null;
            AddingNew = null;
        }

        //--- SafeList hooks

        protected override void OnItemAdded(int index)
        {
            base.OnItemAdded(index);
            RaiseListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void OnItemInserted(int index)
        {
            base.OnItemInserted(index);
            RaiseListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void OnItemSet(int index)
        {
            base.OnItemSet(index);
            RaiseListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        protected override void OnItemRemoving(int index)
        {
            base.OnItemRemoving(index);
            RaiseListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void OnItemRemovingAt(int index)
        {
            base.OnItemRemovingAt(index);
            // RemoveAt calls this before checking the index; an index it will reject raises nothing.
            if (index >= 0 && index < Items.Count) {
                RaiseListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
            }
        }

        protected override void OnItemsCleared()
        {
            base.OnItemsCleared();
            RaiseListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        //--- IAddNew

        public void OnAddingNew(AddingNewEventArgs e)
        {
            AddingNewEventHandler addingNew = AddingNew;
            if (addingNew != null) {
                addingNew(this, e);
            }
        }

        //--- IBindingList

        /// <summary>
        /// The new item comes from an AddingNew handler, else from TItem's parameterless
        /// constructor.
        /// </summary>
        public object AddNew()
        {
            AddingNewEventArgs e = new AddingNewEventArgs();
            OnAddingNew(e);
            TItem item = e.NewObject is TItem ? (TItem)e.NewObject : Activator.CreateInstance<TItem>();
            Add(item);
            return item;
        }

        public bool AllowNew
        {
            get { return AddingNew != null || (!typeof(TItem).IsAbstract && typeof(TItem).GetConstructor(Type.EmptyTypes) != null); }
        }

        public bool AllowEdit
        {
            get { return !IsReadOnly; }
        }

        public bool AllowRemove
        {
            get { return !IsReadOnly; }
        }

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return true; }
        }

        public bool SupportsSorting
        {
            get { return true; }
        }

        public bool IsSorted
        {
            get { return _isSorted; }
        }

        public PropertyDescriptor SortProperty
        {
            get { return _sortProperty; }
        }

        public ListSortDirection SortDirection
        {
            get { return _sortDirection; }
        }

        /// <summary>
        /// Reorders the items by the property's values (stable, nulls first when ascending) and
        /// raises a Reset notice.
        /// </summary>
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            if (property == null) {
                throw new ArgumentNullException("property");
            }
            using (SyncLock.ReadUpgradableLock()) {
                using (SyncLock.WriteLock()) {
                    List<TItem> sorted = direction == ListSortDirection.Ascending
                        ? Items.OrderBy(item => property.GetValue(item), Comparer<object>.Default).ToList()
                        : Items.OrderByDescending(item => property.GetValue(item), Comparer<object>.Default).ToList();
                    Items.Clear();
                    Items.AddRange(sorted);
                    _sortProperty = property;
                    _sortDirection = direction;
                    _isSorted = true;
                }
                RaiseListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        /// <summary>
        /// Only forgets the sort; the items keep their current order.
        /// </summary>
        public void RemoveSort()
        {
            _isSorted = false;
            _sortProperty = null;
            _sortDirection = ListSortDirection.Ascending;
        }

        /// <summary>
        /// Index of the first item whose property value equals key, or -1.
        /// </summary>
        public int Find(PropertyDescriptor property, object key)
        {
            if (property == null) {
                throw new ArgumentNullException("property");
            }
            using (SyncLock.ReadLock()) {
                for (int i = 0; i < Items.Count; i++) {
                    if (Equals(property.GetValue(Items[i]), key)) {
                        return i;
                    }
                }
                return -1;
            }
        }

        public void AddIndex(PropertyDescriptor property)
        {
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
        }
    }
}
