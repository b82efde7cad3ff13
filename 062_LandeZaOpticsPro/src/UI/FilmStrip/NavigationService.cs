using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using PelveNex.Logger.Extension.Aspects;
using PostSharp.Patterns.Contracts;
using LandeZa.OpticsPro.DopCommon.Extensions;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// Shared creation policy means one instance per MEF container, so every importer navigates the
    /// same film strip view.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [LandeZaLogAspect]
    internal class NavigationService : INavigationService
    {
        #region Fields

        private readonly Lazy<IDopFilmStripViewModel> filmStripViewModel;
        private readonly Lazy<IDopListCollectionView> view;
        private readonly ISortedItemsProvider sortedItemsProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// The view model is wrapped in lazies so that resolving this service does not force
        /// creation of the film strip view model or its view.
        /// </summary>
        [ImportingConstructor]
        public NavigationService(Lazy<DopFilmStripViewModel> filmStripViewModel, ISortedItemsProvider sortedItemsProvider)
            : this(new Lazy<IDopFilmStripViewModel>(() => filmStripViewModel.Value), new Lazy<IDopListCollectionView>(() => filmStripViewModel.Value.View), sortedItemsProvider)
        {
        }

        /// <summary>
        /// Test-friendly constructor taking the interfaces directly; the public one only adapts the
        /// concrete view model to these lazies.
        /// </summary>
        internal NavigationService([NotNull] Lazy<IDopFilmStripViewModel> filmStripViewModel, [NotNull] Lazy<IDopListCollectionView> view, [NotNull] ISortedItemsProvider sortedItemsProvider)
        {
            this.filmStripViewModel = filmStripViewModel;
            this.view               = view;
            this.sortedItemsProvider= sortedItemsProvider;
        } 

        #endregion

        #region INavigationService Members

        /// <summary>
        /// Indicates whether view supports navigation in given direction
        /// </summary>
        /// <param name="direction">Direction to check</param>
        /// <returns>True if can navigate</returns>
        public bool CanNavigate(NavigationDirection direction)
        {
            // We only navigate if at least one item is selected
            if (!this.filmStripViewModel.Value.HasSelectedItems)
                return false;

            // Lazy so the sorted selection is only computed in the multiple-selection branches;
            // ToArray keeps First and Last from enumerating the provider twice.
            var lSelectedItems = new Lazy<IEnumerable<IDopItem>>(() => this.sortedItemsProvider.GetSortedSelectedItems().ToArray()); 
            // Yields null when the view has no current item, so with a multiple selection the
            // comparison below returns true and navigation stays allowed.
            var lCurrentItem   = new Lazy<IDopItem>(() => ((IDopItemViewModel)this.view.Value.CurrentItem)?.DopItem);

            switch (direction)
            {
                case NavigationDirection.Next:
                case NavigationDirection.Last:
                    // If only a single item is selected, check whether there is a next element in all file list.
                    // Otherwise, check that the current item is not the last one of the selected items.

                    if (!this.filmStripViewModel.Value.HasMultipleSelectedItems)
                        return this.view.Value.CurrentPosition < this.view.Value.Cast<object>().Count() - 1;

                    // An empty sorted selection disables navigation even though HasSelectedItems
                    // passed, since Last would throw on it.
                    return lSelectedItems.Value.Any() && lSelectedItems.Value.Last() != lCurrentItem.Value;
                    

                case NavigationDirection.Previous:
                case NavigationDirection.First:

                    // If only a single item is selected, check whether there is a previous element in all file list.
                    // Otherwise, check that the current item is not the first one of the selected items.

                    if (!this.filmStripViewModel.Value.HasMultipleSelectedItems)
                        return this.view.Value.CurrentPosition > 0;

                    // Same rule as Next and Last, mirrored: blocked only when the current item is
                    // already the first selected one.
                    return lSelectedItems.Value.Any() && lSelectedItems.Value.First() != lCurrentItem.Value;

                default:
                    throw new ArgumentException("direction");
            }
        }

        /// <summary>
        /// Navigate in view in given directions
        /// </summary>
        /// <param name="direction">Direction to navigate</param>
        /// <returns>True if successfully navigated</returns>
        public bool Navigate(NavigationDirection direction)
        {
            // Also guarantees, for a multiple selection, a non-empty sorted selection whose
            // boundary item is not current, which the selectors below rely on.
            if (!this.CanNavigate(direction))
                return false;

            // Unlike in CanNavigate this cast has no null check, so with no current item it throws
            // when a multiple-selection branch forces it.
            var currentItem = new Lazy<IDopItem>(() => ((IDopItemViewModel)this.view.Value.CurrentItem).DopItem);

            switch (direction)
            {
                case NavigationDirection.Next:
                    if (!this.filmStripViewModel.Value.HasMultipleSelectedItems)
                        return this.view.Value.MoveCurrentToNext();

                    // Skips up to the current item and returns the first one after it; if the
                    // current item is not in the selection, nothing follows and null is passed on.
                    return this.MoveCurrentTo(x =>
                                                  {
                                                      return x.SkipWhile(i => i != currentItem.Value)
                                                              .FirstOrDefault(i => i != currentItem.Value);
                                                  });

                case NavigationDirection.Previous:
                    if (!this.filmStripViewModel.Value.HasMultipleSelectedItems)
                        return this.view.Value.MoveCurrentToPrevious();

                    // Takes the selected items before the current one and keeps the last; with
                    // selection A, B, C and current C this yields B.
                    return this.MoveCurrentTo(x => 
                                                  {
                                                      return x.TakeWhile(i => i != currentItem.Value)
                                                              .LastOrDefault();
                                                  });

                case NavigationDirection.Last:
                    return this.MoveCurrentToLast();

                case NavigationDirection.First:
                    return this.MoveCurrentToFirst();

                default:
                    break;
            }

            return false;
        }

        private bool MoveCurrentToLast()
        {
            if (this.filmStripViewModel.Value.HasMultipleSelectedItems)
                return this.MoveCurrentTo(x=>x.Last());
            
            return this.view.Value.MoveCurrentToLast();
        }

        private bool MoveCurrentToFirst()
        {
            if (this.filmStripViewModel.Value.HasMultipleSelectedItems)
                return this.MoveCurrentTo(x=>x.First());
            
            return this.view.Value.MoveCurrentToFirst();
        }

        /// <summary>
        /// The selector receives the selection in view order, so First, Last, next and previous
        /// follow the film strip order rather than the selection order.
        /// </summary>
        private bool MoveCurrentTo(Func<IEnumerable<IDopItem>,IDopItem> itemSelector)
        {
            // Get the items to select sorted by their index in the ItemsSource collection of the DataGrid
            // because they might be sorted in a different way in the SelectedItems collection
            IEnumerable<IDopItem> sortedSelectedItems = this.sortedItemsProvider.GetSortedSelectedItems();

            IDopItemViewModel itemViewModel = GetViewModelFromItem(itemSelector(sortedSelectedItems));

            return this.view.Value.MoveCurrentTo(itemViewModel);
        }

        private IDopItemViewModel GetViewModelFromItem(IDopItem item)
        {
            // First throws if no view model wraps the item, including when the selector returned
            // null.
            return this.view.Value.Cast<IDopItemViewModel>().First(x=>x.DopItem==item);
        }
        #endregion
    }
}
