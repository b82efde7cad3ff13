/*
 * Code-behind for the search panel that moves keyboard focus between the search box and the result
 * list. Once loaded, it attaches the view model's sorter to the result collection view.
 * BringSelectionIntoCenter is the entry point the plugin calls. The other handlers respond to
 * loading, to focus-move commands and to mouse presses on the search box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Solvanex.UI.Extensions;
using LandeZa.OpticsPro.ImportPlugins.Search.ViewModels;

namespace LandeZa.OpticsPro.ImportPlugins.Search.View
{
    public partial class SearchView
    {
        public SearchView()
        {
            InitializeComponent();
        }

        internal bool BringSelectionIntoCenter()
        {
            // Focuses the box, scrolls it below the sticky header and selects its text so that
            // typing replaces the old query, then centers the whole view.
            SearchBox.Focus();
            BringAndSelectSearchBoxContent();

            FrameworkElementExtensions.BringIntoStickyHeaderedViewCentered(this, true);

            return true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitSorter();
        }

        /// <summary>
        /// When the result list is empty nothing happens, and focus stays where it was.
        /// </summary>
        private void OnMoveFocusDown(object sender, ExecutedRoutedEventArgs e)
        {
            var focusedElement = Keyboard.FocusedElement as UIElement;

            if (focusedElement != null && SearchResultListBox.Items.Count > 0)
            {
                SearchResultListBox.SelectedIndex = 0;
                // The container is null if it has not been generated yet; in that case only the
                // selection moves to the first row.
                var searchResult = SearchResultListBox.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
                if (searchResult != null)
                {
                    searchResult.Focus();
                }
            }
        }

        private void OnMoveFocusUp(object sender, ExecutedRoutedEventArgs e)
        {
            var focusedElement = Keyboard.FocusedElement as UIElement;

            if (focusedElement != null)
            {
                // From the first row, focus moves back to the previous element and the box text is
                // selected again. From any other index, including -1 when nothing is selected,
                // focus moves up within the list.
                if (SearchResultListBox.SelectedIndex == 0)
                {
                    focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    BringAndSelectSearchBoxContent();
                }
                else
                {
                    focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                }
            }
        }

        private void InitSorter()
        {
            // The sorter is attached only when DataContext is the concrete SearchViewModel and the
            // "cvs" resource exposes a ListCollectionView; otherwise CustomSort is left unset.
            var viewModel = DataContext as SearchViewModel;
            var collectionViewSource = FindResource("cvs") as CollectionViewSource;
            if (collectionViewSource != null && viewModel != null)
            {
                var view = collectionViewSource.View as ListCollectionView;
                if (view != null)
                {
                    view.CustomSort = viewModel.Sorter;
                }
            }
        }

        private void OnSearchBoxPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On the first press while the box lacks keyboard focus, the click is marked handled
            // so the TextBox does not process it, and focus is set instead. Later presses pass
            // through normally.
            if (!SearchBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                SearchBox.Focus();
            }
        }

        private void BringAndSelectSearchBoxContent()
        {
            SearchBox.BringIntoStickyHeaderedView(true);
            SearchBox.SelectAll();
        }
    }
}
