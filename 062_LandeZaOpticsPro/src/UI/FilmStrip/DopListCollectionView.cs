/*
 * Wraps the film strip item collection in a WPF list view that reacts to changes on single items.
 * It subscribes to PropertyChanged of every item and of each item's RatingViewModel and
 * ExportStatusViewModel, and turns each change into a property path. When that path is a sort
 * property or affects an unchecked filter, it re-submits the item with EditItem/CommitEdit so its
 * position and filter membership are re-evaluated. Subscriptions follow the source list through
 * its add, remove, replace and clearing events. Collection and property notifications go through
 * the dispatcher helper, and two flags expose whether a current-item move or a refresh is under
 * way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensions;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    public class DopListCollectionView : ListCollectionView, IDopListCollectionView {
        private readonly IDispatcherHelper dispatcherHelper;
        /// <summary>
        /// Property paths whose change requires re-placing an item. SetSortProperties writes them
        /// and OnItemPropertyChanged reads them, both under the same lock.
        /// </summary>
        private readonly HashSet<string> sortProperties = new HashSet<string>();
        private readonly ObservableCollection<DopItemFilterViewModel> filters;

        public DopListCollectionView([NotNull] DopItemObservableCollection internalList,
                                     [NotNull] IDispatcherHelper dispatcherHelper,
                                     [NotNull] ObservableCollection<DopItemFilterViewModel> filters) : base(internalList) {
            this.dispatcherHelper = dispatcherHelper;
            this.filters = filters;

            internalList.ClearingItems += OnClearingItems;
            internalList.CollectionChanged += OnInternalListCollectionChanged;
            internalList.ItemRemoving += OnItemRemoving;
            // Items already in the list when the view is built raise no Add event, so they are
            // subscribed here.
            BulkAction(InternalList, SubscribeItemChanged);
        }

        public event ItemUpdatedHandler ItemUpdated;
        public event ItemPropertyUpdatedHandler ItemPropertyUpdated;
        public event Action<object> BringItemToViewRequested;
        public event Action ItemRemoving;

        public bool IsCurrentMoving { get; private set; }

        public bool IsRefreshing { get; private set; }

        /// <summary>
        /// Each MoveCurrent override brackets the base call with IsCurrentMoving, so code reacting
        /// to currency changes can tell that the change comes from one of these moves.
        /// </summary>
        public override bool MoveCurrentTo(object item) {
            using (BeginMovingCurrent()) {
                return base.MoveCurrentTo(item);
            }
        }

        public override bool MoveCurrentToFirst() {
            using (BeginMovingCurrent()) {
                return base.MoveCurrentToFirst();
            }
        }

        public override bool MoveCurrentToLast() {
            using (BeginMovingCurrent()) {
                return base.MoveCurrentToLast();
            }
        }

        public override bool MoveCurrentToNext() {
            using (BeginMovingCurrent()) {
                return base.MoveCurrentToNext();
            }
        }

        public override bool MoveCurrentToPrevious() {
            using (BeginMovingCurrent()) {
                return base.MoveCurrentToPrevious();
            }
        }

        protected override void RefreshOverride() {
            // IsRefreshing is set around the base refresh, so code reacting to the notifications
            // the refresh produces can check it.
            using (Disposable.Create(() => IsRefreshing = true, () => IsRefreshing = false)) {
                base.RefreshOverride();
            }
        }

        public void BringItemToView(object item) {
            BringItemToViewRequested?.Invoke(item);
        }

        public void SetSortProperties([NotNull] IEnumerable<string> properties) {
            lock (sortProperties) {
                // Replaces the whole set; an empty sequence turns off sort-driven item updates.
                sortProperties.Clear();
                properties.ForEach(x => sortProperties.Add(x));
            }
        }

        /// <summary>
        /// Both notification overrides go through the dispatcher helper's synchronous dispatch at
        /// Normal priority instead of being raised directly on the calling thread.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args) {
            Dispatch(() => base.OnCollectionChanged(args));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e) {
            Dispatch(() => base.OnPropertyChanged(e));
        }

        private void BulkAction(IEnumerable items, Action<DopItemViewModel> action) {
            foreach(DopItemViewModel item in items) {
                action.Invoke(item);
            }
        }

        /// <summary>
        /// All three subscriptions share OnItemPropertyChanged; the sender tells which object
        /// changed.
        /// </summary>
        private void SubscribeItemChanged(DopItemViewModel item) {
            item.PropertyChanged += OnItemPropertyChanged;
            item.RatingViewModel.PropertyChanged += OnItemPropertyChanged;
            item.ExportStatusViewModel.PropertyChanged += OnItemPropertyChanged;
        }

        private void UnsubscribeItemChanged(DopItemViewModel item) {
            item.PropertyChanged -= OnItemPropertyChanged;
            item.RatingViewModel.PropertyChanged -= OnItemPropertyChanged;
            item.ExportStatusViewModel.PropertyChanged -= OnItemPropertyChanged;
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
            var updatedItem = FindDopItemViewModel(sender);
            var propertyPath = GetPropertyPath(sender, e.PropertyName);
            RaiseItemPropertyUpdated(updatedItem, propertyPath);
            // A filter is relevant when it has a filter object, is not checked, watches this path,
            // and now returns the same value as the item's current presence in the view. For
            // example, the item is in the view and such a filter now returns true.
            var isInView = Contains(updatedItem);
            var filterItem = filters.FirstOrDefault(x => x.Filter != null && !x.IsChecked && x.Filter.NeedsRefreshOnPropertyChanged(propertyPath) && x.Filter.Filter(updatedItem) == isInView);
            bool contains;
            lock (sortProperties) {
                contains = sortProperties.Contains(propertyPath);
            }

            // Example: with sort properties {"RatingViewModel.P"}, a RatingViewModel raising P
            // yields that path. The item is then edited and committed, so the view re-places it by
            // its sort descriptions and filter, and ItemUpdated is raised afterwards.
            if (contains || filterItem != null) {
                Dispatch(() => {
                    // SortDescription property changed needs to know that the item is updated
                    EditItem(updatedItem);
                    CommitEdit();
                });

                RaiseItemUpdated(updatedItem);
            }
        }

        private string GetPropertyPath(object sender, string propertyName) {
            if (sender is DopItemViewModel) {
                return propertyName;
            }

            if (sender is ExportStatusViewModel) {
                return string.Join(".", nameof(DopItemViewModel.ExportStatusViewModel), propertyName);
            }

            if (sender is RatingViewModel) {
                return string.Join(".", nameof(DopItemViewModel.RatingViewModel), propertyName);
            }

            throw new NotSupportedException(string.Format("The sender type '{0}' is not supported.", sender.GetType().Name));
        }

        private DopItemViewModel FindDopItemViewModel(object sender) {
            if (sender is DopItemViewModel) {
                return sender as DopItemViewModel;
            }

            if (sender is ExportStatusViewModel) {
                // Single throws unless exactly one item in the source owns this nested view model.
                return SourceCollection.Cast<DopItemViewModel>().Single(x => x.ExportStatusViewModel == sender);
            }

            if (sender is RatingViewModel) {
                return SourceCollection.Cast<DopItemViewModel>().Single(x => x.RatingViewModel == sender);
            }
            
            throw new NotSupportedException(string.Format("The sender type '{0}' is not supported.", sender.GetType().Name));
        }

        private void Dispatch(Action action) {
            dispatcherHelper.DispatchSync(action, DispatcherPriority.Normal);
        }

        private void OnItemRemoving() {
            ItemRemoving?.Invoke();
        }

        private void RaiseItemUpdated(DopItemViewModel item) {
            ItemUpdated?.Invoke(item);
        }

        private void RaiseItemPropertyUpdated(DopItemViewModel item, string propertyName) {
            ItemPropertyUpdated?.Invoke(item, propertyName);
        }

        private void OnClearingItems() {
            // Clearing is handled before the list empties, because the Reset notification that
            // follows carries no old items to unsubscribe.
            BulkAction(SourceCollection, UnsubscribeItemChanged);
        }

        private void OnInternalListCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
            // Move and Reset need no work here: moved items keep their subscriptions, and clearing
            // is handled by OnClearingItems.
            switch(args.Action) {
                case NotifyCollectionChangedAction.Add:
                    BulkAction(args.NewItems, SubscribeItemChanged);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    BulkAction(args.OldItems, UnsubscribeItemChanged);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // Old items are unsubscribed before new ones are subscribed, so an item
                    // replaced by itself ends up with exactly one subscription.
                    BulkAction(args.OldItems, UnsubscribeItemChanged);
                    BulkAction(args.NewItems, SubscribeItemChanged);
                    break;
            }
        }

        private IDisposable BeginMovingCurrent() {
            return Disposable.Create(() => IsCurrentMoving = true, () => IsCurrentMoving = false);
        }
    }
}
