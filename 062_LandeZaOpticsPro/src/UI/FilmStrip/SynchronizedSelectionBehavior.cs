/*
 * Keeps a ListView's selection and an IDopSelectionManager's selection in step in both directions,
 * while the ListView follows the current item of a bound IDopListCollectionView. ListView
 * selection changes are copied into the manager at once. Manager changes are posted to the
 * dispatcher at idle priority and applied to the ListView as a difference. The shared isUpdating
 * flag, set through BeginUpdate, stops each direction from re-entering the other. Before an item
 * leaves the view, the current item and the items after it are recorded, so a removal that leaves
 * no current item can select and scroll to the next surviving one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

using PelveNex;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger;
using System.ComponentModel;
using PelveNex.Logger.Extension;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// Attach to a ListView whose IsSynchronizedWithCurrentItem is true, then bind View and
    /// SelectionManager. Either property may be set or replaced in any order, because each change
    /// moves the event handlers from the old value to the new one.
    /// </summary>
    public class SynchronizedSelectionBehavior : Behavior<ListView>
    {
        /// <summary>
        /// Runs the deferred selection-manager updates and the bring-into-view scrolls through the
        /// UI dispatcher.
        /// </summary>
        private readonly IDispatcherHelper dispatcherHelper;

        /// <summary>
        /// True while one side is being written into the other; the handlers check it first so that
        /// the echo of their own change is ignored.
        /// </summary>
        private bool isUpdating;

        // Link between item still present in list view but not present anymore
        private DopItemViewModel fallbackItem;

        // Items in listview to look in to get fallback item selection
        private IEnumerable<DopItemViewModel> itemsForFallbackSelection;

        /// <summary>
        /// XAML needs a parameterless constructor; this one passes the DispatcherHelper singleton.
        /// </summary>
        public SynchronizedSelectionBehavior()
            : this(SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance)
        {
        }

        /// <summary>
        /// Lets another IDispatcherHelper be supplied in place of the singleton.
        /// </summary>
        internal SynchronizedSelectionBehavior([NotNull] IDispatcherHelper dispatcherHelper)
        {
            this.dispatcherHelper = dispatcherHelper;
        }

        #region View property

        /// <summary>
        /// View Dependency Property
        /// </summary>
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(IDopListCollectionView), typeof(SynchronizedSelectionBehavior), new PropertyMetadata(OnViewChanged));

        /// <summary>
        /// Manage <see cref="View"/> changes, unregister view events handlers and register new ones.
        /// </summary>
        /// <param name="dependencyObject">DopSelectionBehavior</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnViewChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var selectionBehaviour = (SynchronizedSelectionBehavior)dependencyObject;
            // The old view is unhooked first so that a replaced view no longer calls into this
            // behavior; the register and unregister methods skip a null value.
            selectionBehaviour.UnregisterViewEvents(e.OldValue as IDopListCollectionView);
            selectionBehaviour.RegisterViewEvents(e.NewValue as IDopListCollectionView);
        }

        /// <summary>
        /// Gets or sets <see cref="View"/>
        /// </summary>
        public IDopListCollectionView View
        {
            get
            {
                return (IDopListCollectionView)GetValue(ViewProperty);
            }

            set
            {
                SetValue(ViewProperty, value);
            }
        }
        #endregion

        #region SelectionManager property

        /// <summary>
        /// SelectionManager Dependency Property
        /// </summary>
        public static readonly DependencyProperty SelectionManagerProperty =
            DependencyProperty.Register("SelectionManager", typeof(IDopSelectionManager), typeof(SynchronizedSelectionBehavior), new PropertyMetadata(OnSelectionManagerChanged));

        /// <summary>
        /// Manage <see cref="SelectionManager"/> changes, unregister selection manager events handlers and register new ones.
        /// </summary>
        /// <param name="dependencyObject">DopSelectionBehavior</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnSelectionManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var selectionBehaviour = (SynchronizedSelectionBehavior)dependencyObject;
            // Same swap as for View: handlers move from the old manager to the new one, and null
            // values are ignored.
            selectionBehaviour.UnregisterSelectionManagerEvents(e.OldValue as IDopSelectionManager);
            selectionBehaviour.RegisterSelectionManagerEvents(e.NewValue as IDopSelectionManager);
        }

        /// <summary>
        /// Gets or sets SelectionManager
        /// </summary>
        public IDopSelectionManager SelectionManager
        {
            get
            {
                return (IDopSelectionManager)GetValue(SelectionManagerProperty);
            }

            set
            {
                SetValue(SelectionManagerProperty, value);
            }
        }
        #endregion

        protected override void OnAttached()
        {
            // GetValueOrDefault(false) makes an unset (null) value fail as well. The fallback and
            // refresh paths change selection through View.MoveCurrentTo and MoveCurrentToFirst,
            // which reach the ListView only through this synchronization.
            if (!AssociatedObject.IsSynchronizedWithCurrentItem.GetValueOrDefault(false))
            {
                throw new InvalidOperationException("Associated ListView must have IsSynchronizedWithCurrentItem property set to True");
            }

            // Only the ListView is hooked here; View and SelectionManager are hooked by their
            // property-changed callbacks, so values bound before attaching are already registered.
            RegisterListViewEvents();

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            UnregisterListViewEvents();
            // The current View and SelectionManager are unhooked here as well, since no other path
            // removes those handlers on detach.
            UnregisterSelectionManagerEvents(SelectionManager);
            UnregisterViewEvents(View);

            base.OnDetaching();
        }

        #region ListView events
        private void RegisterListViewEvents()
        {
            AssociatedObject.SelectionChanged += OnListViewSelectionChanged;
        }

        private void UnregisterListViewEvents()
        {
            AssociatedObject.SelectionChanged -= OnListViewSelectionChanged;
        }
        #endregion

        #region Selection manager events
        private void RegisterSelectionManagerEvents(IDopSelectionManager selectionManager)
        {
            if (selectionManager != null)
            {
                selectionManager.SelectedItemsChanged += OnSelectionManagerSelectionChanged;
                selectionManager.PrimarySelectedItemChanged += OnSelectionManagerPrimarySelectedItemChanged;
            }
        }

        private void UnregisterSelectionManagerEvents(IDopSelectionManager selectionManager)
        {
            if (selectionManager != null)
            {
                selectionManager.SelectedItemsChanged -= OnSelectionManagerSelectionChanged;
                selectionManager.PrimarySelectedItemChanged -= OnSelectionManagerPrimarySelectedItemChanged;
            }
        }
        #endregion

        #region IDopListCollectionView Events
        private void RegisterViewEvents(IDopListCollectionView view)
        {
            if (view != null)
            {
                view.BringItemToViewRequested += OnViewBringItemToViewRequested;
                view.CurrentChanging += OnViewCurrentItemChanging;
                view.CollectionChanged += OnViewCollectionChanged;

                // We need to track removing item event before collection changed is called.
                view.ItemRemoving += OnItemRemoving;
            }
        }

        private void UnregisterViewEvents(IDopListCollectionView view)
        {
            if (view != null)
            {
                view.BringItemToViewRequested -= OnViewBringItemToViewRequested;
                view.CurrentChanging -= OnViewCurrentItemChanging;
                view.CollectionChanged -= OnViewCollectionChanged;

                view.ItemRemoving -= OnItemRemoving;
            }
        }

        /// <summary>Item removal implies a current item change:
        /// compute the fallback selection before the collection changes
        /// </summary>
        private void OnItemRemoving()
        {
            // Reuses the CurrentChanging logic with a null sender and fresh arguments, which that
            // handler does not read, while the removed item is still in the view.
            OnViewCurrentItemChanging(null, new CurrentChangingEventArgs());
        }
        /// <summary>
        /// Records where selection should go if the current item disappears. Example: with view
        /// A,B,C,D, one item selected and B current, itemsForFallbackSelection becomes [B,C,D] and
        /// fallbackItem becomes B; if B is removed, SelectNextAvailableItem picks C. With several
        /// items selected, only those are walked, in view order, so with A,C,D selected and C
        /// current the list is [C,D].
        /// </summary>
        private void OnViewCurrentItemChanging(object sender, CurrentChangingEventArgs e)
        {
            var currentItem = View.CurrentItem as DopItemViewModel;

            IEnumerable<DopItemViewModel> itemModels;

            if (SelectionManager.SelectedItems.Count() > 1)
            {
                itemModels = GetSortedSelectedItemsViewModels();
            }
            else
            {
                itemModels = View.Cast<DopItemViewModel>();
            }

            if (currentItem != null)
            {
                // Try to get all items following this one
                var itemFollowingCurrent = itemModels.SkipWhile(x => x != currentItem).ToArray();

                // If current item was found, use it to get fallback selection
                if (itemFollowingCurrent.Length > 0)
                {
                    itemsForFallbackSelection = itemFollowingCurrent;
                }
            }
            // current item for DopListView selection must be not null
            // actual item is removing or collection cleared, if only one item, next will be null.
            // So get fallback selection to bypass this restriction
            else if (itemsForFallbackSelection == null && itemModels.Count() > 0)
            {
                itemsForFallbackSelection = itemModels;
            }

            // When there was no current item this becomes null, and OnListViewSelectionChanged
            // then skips its fallback step.
            fallbackItem = currentItem;
        }

        private void OnViewCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Ignored while this behavior is itself changing the selection, so its own
            // MoveCurrentTo calls do not come back in here.
            if (!this.isUpdating)
            {
                using (BeginUpdate())
                {
                    // The fallback runs only for a removal that took the recorded current item and
                    // left no current item. It selects the next surviving item, copies the
                    // ListView selection into the manager, resets the anchor and scrolls.
                    if (View.CurrentItem == null && e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(fallbackItem))
                    {                        
                        SelectNextAvailableItem();
                        SynchronizeSelectionManagerFromListView();
                        FixAnchorItem();
                        ScrollToCurrentItem();
                    }
                    else if (View.IsRefreshing)
                    {
                        // After a refresh that left no current item, the first item is made
                        // current and the manager is refilled from the ListView.
                        if (View.CurrentItem == null)
                        {
                            fallbackItem = null;

                            // When we delete all images in one act (Edit > Select all + Del), we can't import new images anymore
                            View.MoveCurrentToFirst();
                            SynchronizeSelectionManagerFromListView();
                        }
                        this.ScrollToCurrentItem();
                    }
                }
            }
        }
        #endregion

        #region ListView events handlers

        /// <summary>
        /// Handles both user and programmatic ListView selection changes and pushes the result into
        /// the selection manager.
        /// </summary>
        private void OnListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isUpdating)
            {
                using (BeginUpdate())
                {
                    // A current-item move or refresh sets the synchronized ListView's
                    // SelectedItem, which replaces a multiple selection. If the manager holds
                    // several items, they are written back before syncing.
                    if (View.IsCurrentMoving || View.IsRefreshing)
                    {
                        if (SelectionManager.SelectedItems.Count() > 1)
                        {
                            UpdateListViewSelection();
                        }
                    }

                    // The recorded current item has left the view, so the next surviving item from
                    // the fallback list is selected before the manager is updated.
                    if (fallbackItem != null && !View.Contains(fallbackItem))
                    {
                        SelectNextAvailableItem();
                    }

                    SynchronizeSelectionManagerFromListView();
                }

                // Anchor fixing and scrolling run after the update block has ended; FixAnchorItem
                // detaches this handler itself while it reselects.
                FixAnchorItem();
                // Scrolls to the last item added by this change, such as the far end of a range
                // selection, or to the current item when nothing was added.
                var lastItemViewModel = e.AddedItems.OfType<DopItemViewModel>().LastOrDefault();
                if (lastItemViewModel == null)
                {
                    ScrollToCurrentItem();
                }
                else
                {
                    ScrollToItem(lastItemViewModel);
                }
            }
        }

        /// <summary>
        /// Replaces the manager's selection with the DopItems behind the ListView's selected view
        /// models, doing the clear and the add inside one BeginTransaction scope.
        /// </summary>
        private void SynchronizeSelectionManagerFromListView()
        {
            using (this.SelectionManager.BeginTransaction())
            {
                this.SelectionManager.ClearSelectedItems();
                this.SelectionManager.AddItemsToSelection(AssociatedObject.SelectedItems.Cast<DopItemViewModel>().Select(x => x.DopItem));
            }
        }
        #endregion

        #region Selection manager events handlers

        private void OnSelectionManagerPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs e)
        {
            ExecuteInUpdateAsync(UpdateListViewSelectedItem);
        }

        private void OnSelectionManagerSelectionChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            ExecuteInUpdateAsync(UpdateListViewSelection);
        }

        /// <summary>
        /// isUpdating is checked when the posted action runs, not when the manager event fires, so
        /// only an update still in progress at idle time suppresses it.
        /// </summary>
        private void ExecuteInUpdateAsync(Action action)
        {
            this.dispatcherHelper.DispatchAsync(delegate()
                                        {
                                            if (this.isUpdating == false)
                                            {
                                                using (this.BeginUpdate())
                                                {
                                                    action.Invoke();
                                                }
                                            }
                                        }, DispatcherPriority.ApplicationIdle, true);
        }
        #endregion

        #region Updates

        private void UpdateListViewSelectedItem()
        {
            // Clear list view selection if it does not have any item
            if (!AssociatedObject.HasItems)
            {
                AssociatedObject.SelectedItem = null;
            }

            // Primary selected item may not be present anymore in the list, for example when auto rotate is on, send item to raws folder
            // In that case, attempt to set primary selected item as current, then refresh selection and primary selection based on the new view
            // If primary selected item is still in the list then update the list view as well
            if (SelectionManager.PrimarySelectedItem != null && this.GetViewModelFromItem(SelectionManager.PrimarySelectedItem) == null)
            {
                View.MoveCurrentToFirst();
                SynchronizeSelectionManagerFromListView();
            }
            else
            {
                // GetPrimarySelectedItem returns null when there is no primary item, which clears
                // the ListView selection.
                AssociatedObject.SelectedItem = this.GetPrimarySelectedItem();
            }

            ScrollToCurrentItem();
        }

        /// <summary>
        /// Applies the manager's selection to the ListView as a difference, so items already
        /// selected on both sides are left untouched. Example: manager A,B,C and ListView B,D
        /// removes D and adds A and C; echoing an identical selection changes nothing.
        /// </summary>
        private void UpdateListViewSelection()
        {
            var selectedItems = SelectionManager.SelectedItems.Select(this.GetViewModelFromItem).ToArray();
            var selectedObjects = AssociatedObject.SelectedItems.OfType<DopItemViewModel>().ToArray();
            var itemsToRemove = selectedObjects.Except(selectedItems).ToArray();
            var itemsToAdd = selectedItems.Except(selectedObjects).ToArray();

            itemsToRemove.ForEach(x => AssociatedObject.SelectedItems.Remove(x));
            itemsToAdd.ForEach(x => AssociatedObject.SelectedItems.Add(x));
        }
        #endregion

        private void SelectNextAvailableItem()
        {
            // Walks the fallback list from its start and takes the first item still in the view;
            // when no item is left, nothing changes.
            var nextItem = itemsForFallbackSelection.SkipWhile(x => !View.Contains(x)).FirstOrDefault();
            if (nextItem != null)
            {
                // This call fix the bug were the selected item ends up the last one of the list due to select all other items after delete
                View.MoveCurrentTo(nextItem);

                // As we set explicitly that another fallback item is selected, synchronizing first? without this fallback colelction will be
                // lost and weird os crashes of visual layer may happen (@see CrashRedlineService1.cs)
                AssociatedObject.SelectedItem = nextItem;
            }
        }

        private void OnViewBringItemToViewRequested(object item)
        {
            // Goes through DispatchSync at Normal priority, not through the idle-priority async
            // path used for selection updates.
            dispatcherHelper.DispatchSync(() => ScrollToItem(item), DispatcherPriority.Normal);
        }

        private void ScrollToCurrentItem() 
        {
            ScrollToItem(View.CurrentItem);
        }

        /// <summary>
        /// Does nothing for a null item or an empty ListView. An ArgumentOutOfRangeException from
        /// ScrollIntoView is logged as a warning and not rethrown.
        /// </summary>
        private void ScrollToItem(object item)
        {
            if (item != null && AssociatedObject.HasItems)
            {
                try
                {
                    AssociatedObject.ScrollIntoView(item);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    Log.Helper.OpticsPro().Warn(ex, "Unable to scroll to item: {0}", item);
                }
            }
        }

        /// <summary>
        /// The first lambda sets isUpdating and the second clears it, so a using block over the
        /// result marks the span in which the handlers ignore their own echoes.
        /// </summary>
        private IDisposable BeginUpdate()
        {
            return Disposable.Create(() => this.isUpdating = true, () => this.isUpdating = false);
        }

        private DopItemViewModel GetPrimarySelectedItem()
        {
            if (SelectionManager.PrimarySelectedItem != null)
            {
                return GetViewModelFromItem(SelectionManager.PrimarySelectedItem);
            }
            return null;
        }

        /// <summary>
        /// Linear search of the view by DopItem reference, since == on the interface type compares
        /// references. Returns null when the item is not in the view, which
        /// UpdateListViewSelectedItem uses to detect a primary item that has left the list.
        /// </summary>
        private DopItemViewModel GetViewModelFromItem(IDopItem item)
        {
            return View.Cast<DopItemViewModel>().FirstOrDefault(x => x.DopItem == item);
        }

        private void FixAnchorItem()
        {
            // Acts only in Extended mode with exactly one selected item: that item is cleared and
            // set again under Single mode, then Extended is restored. The ListView handlers are
            // detached during the four assignments so that they do not run
            // OnListViewSelectionChanged and resync the manager.
            if (AssociatedObject.SelectionMode == SelectionMode.Extended && AssociatedObject.SelectedItems.Count == 1)
            {
                object selectedItem = AssociatedObject.SelectedItem;
                using (Disposable.Create(UnregisterListViewEvents, RegisterListViewEvents))
                {
                    AssociatedObject.SelectedItem = null;
                    AssociatedObject.SelectionMode = SelectionMode.Single;
                    AssociatedObject.SelectedItem = selectedItem;
                    AssociatedObject.SelectionMode = SelectionMode.Extended;
                }
            }
        }

        /// <summary>
        /// Sort selected items input order from <see cref="IDopListCollectionView"/>
        /// </summary>
        /// <returns>All selected items sorted</returns>
        private IEnumerable<DopItemViewModel> GetSortedSelectedItemsViewModels()
        {
            // A HashSet gives constant-time membership checks. The result follows view order, and
            // selected items no longer in the view are left out.
            var selectedItems = new HashSet<IDopItem>(this.SelectionManager.SelectedItems);
            IList<DopItemViewModel> sortedSelectItems = new List<DopItemViewModel>();
            foreach (var item in View.Cast<DopItemViewModel>())
            {
                if (selectedItems.Contains(item.DopItem))
                {
                    sortedSelectItems.Add(item);
                }
            }
            return sortedSelectItems;
        }
    }
}
