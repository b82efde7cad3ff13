/*
 * Lets a ListView temporarily detach its items and later restore them together with their
 * selection and scroll position. While items are hidden, SetItemsSource and GetItemsSource
 * redirect to a stored source instead of ItemsSource, so callers should use them rather than
 * ItemsSource directly. EnableItemsSource(false) snapshots the items, selection and ScrollViewer
 * offsets and then clears ItemsSource, and EnableItemsSource(true) puts them back. GetScrollViewer
 * finds the ScrollViewer by searching the visual tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LandeZa.OpticsPro.Controls
{
    public class LandeZaListViewBase : ListView
    {
        #region members

        /// <summary>
        /// True while items are shown; it starts true, so a new list binds directly.
        /// </summary>
        private bool _isItemsSourceEnabled = true;
        private IEnumerable _hiddenItemsSource;
        /// <summary>
        /// The snapshot fields hold values only while items are hidden.
        /// </summary>
        private List<object> _hiddenSelectedItems;
        private double verticalScrollOffset;
        private double horizontalScrollOffset;

        #endregion members

        #region methods
        /// <summary>
        /// Get the first ScrollViewer found in the visual tree, starting with the object itself
        /// </summary>
        /// <param name="o"></param>
        /// <returns>Child found or null if not present.</returns>
        public static DependencyObject GetScrollViewer(DependencyObject o)
        {
            // Return the DependencyObject if it is a ScrollViewer
            if (o is ScrollViewer)
            { return o;}

            // This is a depth-first search over children in index order, so the first ScrollViewer
            // reached on the leftmost branch wins.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = VisualTreeHelper.GetChild(o, i);

                var result = GetScrollViewer(child);
                if (result != null)
                    return result;
            }
            // There is no ScrollViewer anywhere under o, so callers must check for null.
            return null;
        }

        public void SetItemsSource(IEnumerable enumerable)
        {
            if (_isItemsSourceEnabled == true)
                this.ItemsSource = enumerable;
            else
                _hiddenItemsSource = enumerable;
        }

        public IEnumerable GetItemsSource()
        {
            if (_isItemsSourceEnabled == true)
                return this.ItemsSource;
            else
                return _hiddenItemsSource;
        }

        public void EnableItemsSource(bool enable)
        {
            // Only a real change of state acts; calling with the current value just sets the flag
            // again.
            if (_isItemsSourceEnabled == false && enable != false)  // We want to show items
            {
                this.ItemsSource = _hiddenItemsSource;
                // Selection is restored after the items are back, so the saved objects can be
                // found among them.
                this.SetSelectedItems(_hiddenSelectedItems);
                ScrollViewer s = (ScrollViewer)GetScrollViewer(this);
                if (s != null)
                {
                    s.ScrollToVerticalOffset(this.verticalScrollOffset);
                    s.ScrollToHorizontalOffset(this.horizontalScrollOffset);
                }
                // The references are dropped so the list no longer holds the hidden data.
                _hiddenItemsSource = null;
                _hiddenSelectedItems = null;
            }
            else if (_isItemsSourceEnabled == true && enable == false)  // We want to hide items
            {
                _hiddenItemsSource = this.ItemsSource;
                // A copy is needed because SelectedItems is live and empties once ItemsSource is
                // cleared below.
                _hiddenSelectedItems = new List<object>();
                foreach (object obj in this.SelectedItems)
                    _hiddenSelectedItems.Add(obj);
                ScrollViewer s = (ScrollViewer)GetScrollViewer(this);
                if (s != null)
                {
                    // If no ScrollViewer is found, the previous offsets stay and are reused on
                    // restore.
                    this.verticalScrollOffset = s.VerticalOffset;
                    this.horizontalScrollOffset = s.HorizontalOffset;
                }
                // This is done last, because clearing the source resets both the selection and the
                // scroll state captured above.
                this.ItemsSource = null;
            }
            _isItemsSourceEnabled = enable;
        }

        #endregion methods
    }
}
