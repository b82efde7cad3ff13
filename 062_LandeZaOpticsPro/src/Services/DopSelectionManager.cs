/*
 * Tracks which items of one current list are selected and which selected item is primary, and
 * raises events when the list, the primary item or the selection changes. Setting CurrentList
 * detaches from the old list, clears the selection and attaches to the new list. The add and
 * remove methods edit the lock-guarded item list and then adjust the primary item. Setting the
 * primary item in turn resets the selection so that it contains that item. While a transaction is
 * open, events are held back; the outermost Dispose raises one selection event and at most one
 * primary-item event.
 */
using Solvanex.Analytics.Interfaces;
using PelveNex.Extensions;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.ComponentModel.Composition;
using PelveNex.DataBinding.Base;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Services
{
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DopSelectionManager : IDopSelectionManager
    {
        #region Fields

        /// <summary>
        /// Shared by all selection methods; check-then-modify steps run under its upgradable read
        /// lock, and the constructor argument keeps capacity on Clear.
        /// </summary>
        private readonly SafeList<IDopItem> selectedItemsList = new SafeList<IDopItem>( /*isKeepingCapacityOnClear*/true);
        private readonly Lazy<IAnalyticsService> analyticsService;

        private IDopList currentList;

        private IDopItem primarySelectedItem;
        /// <summary>
        /// Within a transaction only the first primary change records this, so at the end it still
        /// holds the item from before the transaction.
        /// </summary>
        private IDopItem previousPrimarySelectedItem;

        /// <summary>
        /// Depth of nested open transactions, read and written only through Interlocked.
        /// </summary>
        private long inTransactionCounter;

        /// <summary>
        /// Null outside any transaction, false once the outermost transaction opens, and true after
        /// the primary item changes inside it.
        /// </summary>
        private bool? primarySelectedItemChangedWhileInTransaction;

        #endregion

        #region c-tor

        [ImportingConstructor]
        public DopSelectionManager([NotNull]Lazy<IAnalyticsService> analyticsService, [NotNull]IActivationService activationService)
        {
            this.analyticsService = analyticsService;
            // Lets a reload refresh the current list's items.
            activationService.Reloaded += OnActivationServiceReloaded;
        }

        #endregion

        #region IDopSelectionManager Members

        public event CurrentListChangedHandler CurrentListChanged;

        public event PrimarySelectedItemChangedHandler PrimarySelectedItemChanged;

        public event SelectedItemsChangedHandler SelectedItemsChanged;

        public IDopList CurrentList
        {
            get
            {
                return currentList;
            }
            set
            {
                // A null value always passes, so assigning null again still clears the selection
                // and raises CurrentListChanged.
                if (value == null || !(value.Equals(CurrentList)))
                {
                    IDopList previousList = currentList;

                    // Both calls must run while currentList is still the old list: unregistering
                    // acts on CurrentList, and the cleared-selection event reports the old list.
                    UnregisterDopListEvents();
                    ClearSelectedItems();

                    currentList = value;

                    RegisterDopListEvents();

                    Log.Helper.OpticsPro().Trace(() => "DopSelectionManager - CurrentList changed");
                    this.RaiseCurrentListChangedEvent(previousList, currentList);
                }
            }
        }

        public IDopItem PrimarySelectedItem
        {
            get
            {
                return primarySelectedItem;
            }
            set
            {
                // Reference comparison, so reassigning the same item does nothing.
                if (!ReferenceEquals(primarySelectedItem, value))
                {
                    if (primarySelectedItemChangedWhileInTransaction != true)
                    {
                        previousPrimarySelectedItem = primarySelectedItem;
                    }

                    primarySelectedItem = value;
                    // Raised before the selection is adjusted, so handlers may still see the old
                    // selection.
                    RaisePrimarySelectedItemChangedEvent();

                    // Example: selection {A,B}, primary A; setting C clears {A,B} and adds C if
                    // the current list holds C, otherwise the selection stays empty.
                    UpdateSelectedItemsAfterPrimarySelectedItemChange();
                }
            }
        }

        public IEnumerable<IDopItem> SelectedItems
        {
            get
            {
                return this.selectedItemsList;
            }
        }

        public bool IsInTransaction
        {
            get
            {
                // Interlocked.Read gives an atomic 64-bit read.
                return Interlocked.Read(ref inTransactionCounter) > 0L;
            }
        }

        /// <summary>
        /// Returns false with no current list, an item outside it, or an item already selected;
        /// otherwise selects it and makes it primary if none is set.
        /// </summary>
        public bool AddItemToSelection(IDopItem dopItem)
        {
            if (CurrentList == null || !(CurrentList.Contains(dopItem)))
            {
                return false;
            }

            using (selectedItemsList.SyncLock.ReadUpgradableLock())
            {
                if (selectedItemsList.Contains(dopItem))
                {
                    return false;
                }

                this.selectedItemsList.Add(dopItem);
            }

            // Runs after the lock is released; if this item becomes primary, the follow-up
            // selection check finds it already selected and leaves the list alone.
            this.UpdatePrimarySelectionAfterAdd(dopItem);
            this.RaiseSelectedItemsChangedEvent();

            return true;
        }

        public bool AddItemsToSelection( IEnumerable<IDopItem> dopItems )
        {
            if (CurrentList == null)
            {
                return false;
            }

            // Intersect drops duplicates and items not in the list; ToList stops the query from
            // being re-evaluated later.
            IEnumerable<IDopItem> items = dopItems.Intersect(CurrentList.Items).ToList();
            using (selectedItemsList.SyncLock.ReadUpgradableLock())
            {
                // Keeps only the items not yet selected; if none remain, nothing changes and false
                // is returned.
                items = items.Except(this.selectedItemsList).ToList();
                if (!items.Any())
                {
                    return false;
                }

                items.ForEach(x => this.selectedItemsList.Add(x));
            }
            // The first newly added item becomes primary only when no primary is set.
            UpdatePrimarySelectionAfterAdd(items.FirstOrDefault());
            this.RaiseSelectedItemsChangedEvent();

            return true;
        }

        /// <summary>
        /// Raises SelectedItemsChanged even when the selection was already empty.
        /// </summary>
        public void ClearSelectedItems()
        {
            selectedItemsList.Clear();
            // Also raises PrimarySelectedItemChanged if a primary item was set.
            PrimarySelectedItem = null;

            RaiseSelectedItemsChangedEvent();
        }

        public bool RemoveItemFromSelection(IDopItem dopItem)
        {
            bool returnValue = false;

            using (this.selectedItemsList.SyncLock.ReadUpgradableLock())
            {
                if (!this.selectedItemsList.Contains(dopItem))
                {
                    return false;
                }

                returnValue = this.selectedItemsList.Remove(dopItem);
            }

            // If the removed item was primary, the primary becomes null, and that clears the rest
            // of the selection: removing A from {A,B} with primary A leaves an empty selection.
            this.UpdatePrimarySelectionAfterDelete(dopItem);
            this.RaiseSelectedItemsChangedEvent();

            return returnValue;
        }

		public bool RemoveItemsFromSelection(IEnumerable<IDopItem> dopItems)
		{
		    // Without a current list this returns false, matching the add methods.
		    if (CurrentList == null)
			{
				return false;
			}

		    IEnumerable <IDopItem> items;

		    using (selectedItemsList.SyncLock.ReadUpgradableLock())
		    {
		        // Only the requested items that are currently selected.
		        items = dopItems.Intersect(this.selectedItemsList).ToList();
		        if (!items.Any())
		        {
		            return false;
		        }

		        items.ForEach(x => this.selectedItemsList.Remove(x));
		    }

		    // Primary updates run after the lock is released, as in the single-item remove.
		    foreach (IDopItem item in items)
		    {
		        UpdatePrimarySelectionAfterDelete(item);
		    }

            this.RaiseSelectedItemsChangedEvent();

			return true;
		}

        /// <summary>
        /// Dispose the returned object to end the transaction; nesting is allowed and only the
        /// outermost one raises events.
        /// </summary>
        public IDisposable BeginTransaction()
        {
            return new Transaction(this);
        }

        public void InitService()
        {
            // Nothing to do
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            UnregisterDopListEvents();
        }

        #endregion

        #region Private Methods

        private void RegisterDopListEvents()
        {
            if (CurrentList != null)
            {
                (CurrentList as IMonitorableDopList)?.Watcher.StartMonitoring();
                // Lists that load asynchronously report their status, which is used only for the
                // analytics value.
                IAsynchronousLoadingList loadingList = CurrentList as IAsynchronousLoadingList;
                if (loadingList != null)
                {
                    loadingList.LoadingStatusChanged += new LoadingStatusChangedEventHandler(OnDopListLoadingStatusChanged);
                }
            }
        }

        private void UnregisterDopListEvents()
        {
            if (CurrentList != null)
            {
                (CurrentList as IMonitorableDopList)?.Watcher.StopMonitoring();
                IAsynchronousLoadingList loadingList = CurrentList as IAsynchronousLoadingList;
                if (loadingList != null)
                {
                    // A new delegate with the same target and method compares equal, so this
                    // removes the handler added on registration.
                    loadingList.LoadingStatusChanged -= new LoadingStatusChangedEventHandler(OnDopListLoadingStatusChanged);
                }
            }
        }

        private void OnDopListLoadingStatusChanged( IAsynchronousLoadingList list )
        {
            // Ignores events from a list that is no longer current and statuses other than Loaded.
            if (list == this.CurrentList && list.LoadingStatus == ListLoadingStatus.Loaded)
            {
                analyticsService.Value.TrackValue("List loaded", CurrentList);
            }
        }

        private void RaiseCurrentListChangedEvent(IDopList previousList, IDopList newList)
        {
            CurrentListChangedHandler handler = CurrentListChanged;
            if (handler != null)
            {
                handler(this, new CurrentListChangedEventArgs(previousList, newList));
            }
        }

        private void RaisePrimarySelectedItemChangedEvent()
        {
            // Only records the change; the outermost Dispose raises it.
            if (IsInTransaction)
            {
                primarySelectedItemChangedWhileInTransaction = true;
                return;
            }
            else if (primarySelectedItemChangedWhileInTransaction == false)
            {
                // False here means a transaction is ending with no primary change, so no event is
                // due.
                return;
            }

            // Example: A changed to B and back to A within one transaction raises nothing.
            if (ReferenceEquals(previousPrimarySelectedItem, primarySelectedItem))
            {
                return;
            }

            PrimarySelectedItemChangedHandler handler = PrimarySelectedItemChanged;
            if (handler != null)
            {
                handler(this, new PrimarySelectedItemChangedEventArgs(primarySelectedItem, previousPrimarySelectedItem));
                Log.Helper.UI().Debug("Raised DopSelectionManager.PrimarySelectedItemChanged ({0} items)", selectedItemsList.Count);
            }
        }

        private void RaiseSelectedItemsChangedEvent()
        {
            if (IsInTransaction)
            {
                return;
            }

            SelectedItemsChangedHandler handler = SelectedItemsChanged;
            if (handler != null)
            {
                // ToArray gives handlers a snapshot that later edits won't change.
                handler(this, new SelectedItemsChangedEventArgs(CurrentList, this.selectedItemsList.ToArray()));
                Log.Helper.UI().Debug("Raised DopSelectionManager.SelectedItemsChanged ({0} items)", selectedItemsList.Count);
            }
        }

        private void UpdatePrimarySelectionAfterAdd(IDopItem dopItem)
        {
            if (PrimarySelectedItem == null)
            {
                PrimarySelectedItem = dopItem;
            }
        }

        private void UpdatePrimarySelectionAfterDelete(IDopItem dopItem)
        {
            // Interface operands compare by reference.
            if (PrimarySelectedItem == dopItem)
            {
                PrimarySelectedItem = null;
            }
        }

        private void UpdateSelectedItemsAfterPrimarySelectedItemChange()
        {
            using (selectedItemsList.SyncLock.ReadUpgradableLock())
            {
                if (this.selectedItemsList.Contains(this.primarySelectedItem))
                {
                    return;
                }

                // Items other than the new primary are dropped so the selection holds only it.
                if (this.selectedItemsList.Count > 0)
                {
                    this.selectedItemsList.Clear();
                    RaiseSelectedItemsChangedEvent();
                }

                if (PrimarySelectedItem != null)
                {
                    // No recursion occurs: the primary is already set, so the add leaves it
                    // unchanged.
                    this.AddItemToSelection(PrimarySelectedItem);
                }
            }
        }

        private void OnActivationServiceReloaded()
        {
            // Does nothing when no list is current.
            this.CurrentList?.RefreshItems();
        }

        #endregion

        #region Transaction

        private class Transaction : IDisposable
        {
            private readonly DopSelectionManager selectionManager;

            public Transaction( [NotNull] DopSelectionManager selectionManager )
            {
                this.selectionManager = selectionManager;

                // Only the outermost transaction resets the change flag.
                if (Interlocked.Increment(ref selectionManager.inTransactionCounter) > 1L)
                {
                    // This is an inner transaction
                    return;
                }

                this.selectionManager.primarySelectedItemChangedWhileInTransaction = false;
            }

            public void Dispose()
            {
                // Inner transactions end without raising anything.
                if (Interlocked.Decrement(ref selectionManager.inTransactionCounter) > 0L)
                {
                    // This is an inner transaction
                    return;
                }

                // The selection event comes first, then the primary event, comparing the item from
                // before the transaction with the current one.
                selectionManager.RaiseSelectedItemsChangedEvent();
                selectionManager.RaisePrimarySelectedItemChangedEvent();
                // Back to null so later changes outside any transaction raise events at once.
                selectionManager.primarySelectedItemChangedWhileInTransaction = null;
            }
        }

        #endregion
    }
}
