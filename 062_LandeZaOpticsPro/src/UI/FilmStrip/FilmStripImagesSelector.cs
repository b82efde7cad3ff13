/*
 * Keeps the film strip's selection in step with the current list. When the current list changes,
 * it drops any pending selection, moves the live-review and loading-status handlers from the
 * previous list to the new one, and re-arms a one-shot handler that selects the first item shown.
 * A selection requested on an asynchronously loading list is held until the list reports Loaded,
 * then applied in one selection transaction. With live review on and a directory list current,
 * each added view item becomes the primary selected item unless a selection is pending.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilmStripImagesSelector : IFilmStripImagesSelector
    {
        /// <summary>
        /// Guards the live-review subscription together with isLiveReviewActivated, so the
        /// live-review handler is attached at most once.
        /// </summary>
        private readonly object syncRoot;
        private readonly IDopFilmStripViewModel dopFilmStripViewModel;
        private readonly IDopSelectionManager selectionManager;
        private readonly ISortedItemsProvider sortedItemsProvider;

        /// <summary>
        /// Null means nothing is pending. SelectItems stores a ToList copy, so later changes to the
        /// caller's sequence do not alter it.
        /// </summary>
        private IEnumerable<IDopItem> pendingSelection;
        private bool isLiveReviewEnabled;
        /// <summary>
        /// Records whether OnLiveReviewItemAdded is currently subscribed. This can be false while
        /// isLiveReviewEnabled is true, for example while an asynchronous list is still loading.
        /// </summary>
        private bool isLiveReviewActivated;

        [ImportingConstructor]
        public FilmStripImagesSelector([NotNull] IDopFilmStripViewModel dopFilmStripViewModel,
            [NotNull] IDopSelectionManager selectionManager, [NotNull] ISortedItemsProvider sortedItemsProvider)
        {
            this.syncRoot = new object();
            this.dopFilmStripViewModel = dopFilmStripViewModel;
            this.selectionManager = selectionManager;
            this.sortedItemsProvider = sortedItemsProvider;
            this.RegisterEvents();
        }

        public event Action LiveReviewChanged;

        public bool IsLiveReviewEnabled
        {
            get
            {
                return this.isLiveReviewEnabled;
            }

            set
            {
                // Acts only on a real change. Enabling may defer the subscription until the
                // current asynchronous list reports Loaded. Disabling unsubscribes only when the
                // current list is a directory list. LiveReviewChanged is raised in both cases.
                if (this.isLiveReviewEnabled != value)
                {
                    this.isLiveReviewEnabled = value;
                    if (this.isLiveReviewEnabled)
                    {
                        this.TryRegisterLiveReviewEvents();
                    }
                    else
                    {
                        this.UnregisterLiveReviewEvents(this.selectionManager.CurrentList);
                    }
                    this.RaiseLiveReviewChanged();
                }
            }
        }

        private bool HasPendingSelection
        {
            get
            {
                return this.pendingSelection != null;
            }
        }

        public bool CanLiveReviewBeEnabled()
        {
            return this.selectionManager.CurrentList is IDopDirectoryList;
        }

        /// <summary>
        /// A request made while the current list is not asynchronous is dropped. If loading has
        /// already finished with Loaded or Error, the request is applied at once. Otherwise it
        /// waits for OnDopListLoadingStatusChanged to report Loaded.
        /// </summary>
        public void SelectItems(IEnumerable<IDopItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            var asynchronousLoadingList = this.selectionManager.CurrentList as IAsynchronousLoadingList;
            if (asynchronousLoadingList != null)
            {
                this.pendingSelection = items.ToList();
                if (asynchronousLoadingList.LoadingStatus == ListLoadingStatus.Loaded || asynchronousLoadingList.LoadingStatus == ListLoadingStatus.Error)
                {
                    this.ApplyPendingSelection();
                }
            }
        }

        private void RegisterEvents()
        {
            this.selectionManager.CurrentListChanged += this.OnCurrentListChanged;
            this.dopFilmStripViewModel.ViewItemAdded += this.OnViewItemAdded;
        }

        /// <summary>
        /// Removing the handler before adding it keeps it from being attached twice.
        /// OnViewItemAdded only detaches itself once an item is visible, so it may still be
        /// subscribed here.
        /// </summary>
        private void RegisterCollectionChanged()
        {
            this.dopFilmStripViewModel.ViewItemAdded -= this.OnViewItemAdded;
            this.dopFilmStripViewModel.ViewItemAdded += this.OnViewItemAdded;
        }

        private void OnCurrentListChanged(object sender, CurrentListChangedEventArgs args)
        {
            // The pending selection is cleared first so that items chosen for the previous list
            // are never applied to the new one.
            this.ClearPendingSelection();
            this.UnregisterLiveReviewEvents(args.PreviousList);

            this.UnregisterLoadingStatusChanged(args.PreviousList);
            this.RegisterLoadingStatusChanged(args.CurrentList);

            // For Asynchronous lists (cache), we have a laggy collection
            if ((args.CurrentList as IAsynchronousLoadingList) == null)
            {
                // For asynchronous lists, live review is registered by
                // OnDopListLoadingStatusChanged once the list reports Loaded.
                this.RegisterLiveReviewEvents();
            }

            this.RegisterCollectionChanged();
        }

        private void RegisterLiveReviewEvents()
        {
            if (this.isLiveReviewEnabled)
            {
                if (this.selectionManager.CurrentList is IDopDirectoryList)
                {
                    lock (this.syncRoot)
                    {
                        // This check makes registration idempotent: calls from the setter and from
                        // load completion subscribe only once.
                        if (this.isLiveReviewActivated)
                        {
                            return;
                        }

                        this.dopFilmStripViewModel.ViewItemAdded += this.OnLiveReviewItemAdded;
                        this.isLiveReviewActivated = true;
                    }
                }
            }
        }

        private bool TryRegisterLiveReviewEvents()
        {
            var asynchronousLoadingList = this.selectionManager.CurrentList as IAsynchronousLoadingList;
            // Any status other than Loaded returns false without registering. Registration is then
            // left to the loading-status handler.
            if (asynchronousLoadingList == null || asynchronousLoadingList.LoadingStatus == ListLoadingStatus.Loaded)
            {
                this.RegisterLiveReviewEvents();
                return true;
            }

            return false;
        }
        
        private void RegisterLoadingStatusChanged(IDopList list)
        {
            var asynchronousLoadingList = list as IAsynchronousLoadingList;
            if (asynchronousLoadingList != null)
            {
                asynchronousLoadingList.LoadingStatusChanged += this.OnDopListLoadingStatusChanged;
            }
        }

        /// <summary>
        /// Removing a handler that was never attached has no effect. This lets the method run
        /// whether or not live review was activated.
        /// </summary>
        private void UnregisterLiveReviewEvents(IDopList dopList)
        {
            if (dopList is IDopDirectoryList)
            {
                lock (this.syncRoot)
                {
                    this.dopFilmStripViewModel.ViewItemAdded -= this.OnLiveReviewItemAdded;
                    this.isLiveReviewActivated = false;
                }
            }
        }

        private void UnregisterLoadingStatusChanged(IDopList list)
        {
            var asynchronousLoadingList = list as IAsynchronousLoadingList;
            if (asynchronousLoadingList != null)
            {
                asynchronousLoadingList.LoadingStatusChanged -= this.OnDopListLoadingStatusChanged;
            }
        } 

        private void OnDopListLoadingStatusChanged(IAsynchronousLoadingList list)
        {
            // Ignores notices from lists that are no longer current, and any status other than
            // Loaded. Without a pending selection, it scrolls the primary selected item into view
            // when items are visible.
            if (list == selectionManager.CurrentList && list.LoadingStatus == ListLoadingStatus.Loaded)
            {
                if (!this.HasPendingSelection)
                {
                    if (this.dopFilmStripViewModel.VisibleItemCount > 0)
                    {
                        this.dopFilmStripViewModel.BringToView(this.selectionManager.PrimarySelectedItem);
                    }
                }
                else
                {
                    this.ApplyPendingSelection();
                }

                this.RegisterLiveReviewEvents();
            }
        }

        /// <summary>
        /// A one-shot handler. The first call made while VisibleItemCount is above zero detaches it
        /// and selects that item, unless a pending selection is about to replace the selection. For
        /// example, after a list change the first item added with VisibleItemCount 1 is selected,
        /// and later additions are ignored.
        /// </summary>
        private void OnViewItemAdded(IDopItem item)
        {
            //Force the first image to is the primary selected item
            if (this.dopFilmStripViewModel.VisibleItemCount > 0)
            {
                this.dopFilmStripViewModel.ViewItemAdded -= this.OnViewItemAdded;

                if (!this.HasPendingSelection)
                {
                    this.selectionManager.AddItemToSelection(item);
                }
            }
        }

        /// <summary>
        /// Unlike OnViewItemAdded, this stays subscribed and moves the primary selection to every
        /// newly added item.
        /// </summary>
        private void OnLiveReviewItemAdded(IDopItem dopItem)
        {
            if (this.dopFilmStripViewModel.VisibleItemCount > 0 && !this.HasPendingSelection)
            {
                this.selectionManager.PrimarySelectedItem = dopItem;
            }
        }

        private void ApplyPendingSelection()
        {
            if (this.pendingSelection != null)
            {
                // Clearing and adding run inside one selection transaction.
                using (this.selectionManager.BeginTransaction())
                {
                    this.selectionManager.ClearSelectedItems();
                    this.selectionManager.AddItemsToSelection(this.pendingSelection);
                }

                // Clearing afterwards applies the selection only once. It also turns
                // HasPendingSelection false, so the item-added handlers select items again.
                this.ClearPendingSelection();
            }
        }

        private void ClearPendingSelection()
        {
            this.pendingSelection = null;
        }

        private void RaiseLiveReviewChanged()
        {
            // Copying the event to a local keeps an unsubscribe made between the null check and
            // the call from leaving a null delegate.
            var handler = this.LiveReviewChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
