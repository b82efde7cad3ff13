using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// The items in the film strip's order: its view, sorted by the chosen sorter and filtered by
    /// the enabled filters. The view model is taken lazily (it imports commands that import this
    /// provider), so resolving the provider does not create the film strip.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SortedItemsProvider : ISortedItemsProvider
    {
        private readonly Lazy<IDopFilmStripViewModel> filmStripViewModel;
        private readonly IDopSelectionManager selectionManager;

        [ImportingConstructor]
        public SortedItemsProvider([NotNull] Lazy<IDopFilmStripViewModel> filmStripViewModel, [NotNull] IDopSelectionManager selectionManager)
        {
            this.filmStripViewModel = filmStripViewModel;
            this.selectionManager = selectionManager;
        }

        /// <summary>
        /// With forceRefresh the view sorts and filters its items again first (an item whose
        /// sorted value changed may not have moved yet).
        /// </summary>
        public IEnumerable<IDopItem> GetSortedItems(bool forceRefresh = false)
        {
            var view = this.filmStripViewModel.Value.View;
            if (forceRefresh)
            {
                view.Refresh();
            }

            return view.OfType<IDopItemViewModel>().Select(viewModel => viewModel.DopItem).ToList();
        }

        /// <summary>
        /// The selected items in the film strip's order (the selection manager keeps them in the
        /// order they were selected); selected items the filters hide are left out.
        /// </summary>
        public IEnumerable<IDopItem> GetSortedSelectedItems()
        {
            var selectedItems = new HashSet<IDopItem>(this.selectionManager.SelectedItems);
            return this.GetSortedItems().Where(selectedItems.Contains).ToList();
        }
    }
}
