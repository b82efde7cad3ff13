/*
 * Scrolls a ListView so that a given item's container ends up centered. The strategy depends on
 * the scrolling mode. With item-based scrolling, an index is turned into an offset on either a
 * VirtualizingStackPanel or a VirtualizingTilePanel. With pixel scrolling, the container is
 * brought into view with an enlarged rectangle.
 */
using LandeZa.OpticsPro.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LandeZa.OpticsPro.Extensions {

    /// <summary>
    /// Extensions for <see cref="ListView"/>.
    /// </summary>
    public static class ListViewExtensions {
        #region Methods

        /// <summary>
        /// Centers the associated item containter.
        /// </summary>
        /// <param name="listView">The associated <see cref="ListView"/> that contains the item.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="listView"/> is <c>null</c>.</exception>
        public static void ScrollIntoCenter(this ListView listView, object item) {
            if (listView == null) {
                throw new ArgumentNullException("listView");
            }

            ((IEditableCollectionView)listView.Items).EditItem(item);
            ((IEditableCollectionView)listView.Items).CommitEdit();

            // ScrollIntoView and UpdateLayout make a virtualized container exist before it is
            // looked up. Without them, ContainerFromItem can return null for an off-screen item.
            listView.ScrollIntoView(item);
            listView.UpdateLayout();
            FrameworkElement container = listView.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
            if (container == null) {
                return;
            }
            // When CanContentScroll is true, offsets count items rather than pixels, so the index
            // is used. Otherwise the container's pixel bounds are used.
            if (ScrollViewer.GetCanContentScroll(listView) == true) {
                VirtualizingStackPanel parent = VisualTreeHelper.GetParent(container) as VirtualizingStackPanel;
                int index = listView.ItemContainerGenerator.IndexFromContainer(container);
                if (parent != null) {
                    InternalScrollIntoCenter(parent, index);
                }
                else {
                    InternalScrollIntoCenter(listView, index);
                }
            }
            else {
                InternalScrollIntoCenter(listView, container);
            }
        }

        private static void InternalScrollIntoCenter(VirtualizingStackPanel virtualizingStackPanel, int index) {
            if (virtualizingStackPanel.Orientation == System.Windows.Controls.Orientation.Horizontal) {
                // For example, index 20 with a viewport of 9 items gives 20 - 4 = 16, so items 16
                // to 24 show with 20 in the middle.
                virtualizingStackPanel.SetHorizontalOffset(index - Math.Floor(virtualizingStackPanel.ViewportWidth / 2));
            }
            else {
                virtualizingStackPanel.SetVerticalOffset(index - Math.Floor(virtualizingStackPanel.ViewportHeight / 2));
            }
        }

        private static void InternalScrollIntoCenter(ListView listView, int index) {
            // Searches depth-first for the first ItemsPresenter and then for the tile panel under
            // it. Centering is skipped when no tile panel is found.
            ItemsPresenter itemsPresenter = GetVisualChild<ItemsPresenter>(listView);
            VirtualizingTilePanel tilePanel = GetVisualChild<VirtualizingTilePanel>(itemsPresenter);
            if (tilePanel == null) {
                return;
            }
            // Refreshes layout so ChildrenPerRow, ChildHeight, ViewportHeight and ExtentHeight are
            // current. Only vertical scrolling is handled. ChildrenPerRow of 0 would throw on the
            // division.
            tilePanel.UpdateLayout();
            if (tilePanel.CanVerticallyScroll) {
                int row = index / tilePanel.ChildrenPerRow;
                // For example, index 13 with 4 per row is row 3. With ChildHeight 100 and a
                // viewport of 350, the offset is 300 - 125 = 175, which puts the row at 125 to
                // 225, centered in 350.
                double globalOffset = Math.Ceiling(row * tilePanel.ChildHeight - (tilePanel.ViewportHeight - tilePanel.ChildHeight) / 2);
                double maxOffset = tilePanel.ExtentHeight - tilePanel.ViewportHeight;
                // Clamped so the first and last rows do not pull the offset past either end.
                if (globalOffset < 0) {
                    globalOffset = 0;
                }
                else if (globalOffset > maxOffset) {
                    globalOffset = maxOffset;
                }
                tilePanel.SetVerticalOffset(globalOffset);
            }
        }

        private static void InternalScrollIntoCenter(ListView listView, FrameworkElement container) {
            // Retrieve the location of the container (without the margin).
            Rect bounds = new Rect(new Point(), container.RenderSize);

            FrameworkElement parent = container;

            // Make sure we have a parent indicator.
            do {
                // Climbs until it reaches a ScrollContentPresenter, the ListView itself, or the
                // root. That element's size is the area to center in.
                parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
            } while (parent != null && listView != parent && !(parent is ScrollContentPresenter));

            if (parent != null) {
                // Calcul the offset. Make sure we have a 0 o minimal value.
                bounds.Inflate(Math.Max((parent.ActualWidth - bounds.Width) / 2, 0), Math.Max((parent.ActualHeight - bounds.Height) / 2, 0));
            }
            // For example, a 200 by 40 container in a 600 by 400 area is inflated by 200 and 180,
            // giving a 600 by 400 rectangle around it. Bringing that rectangle into view centers
            // the container.
            container.BringIntoView(bounds);
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, or null. The parent
        /// itself is not tested.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual {
            T child = null;
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++) {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null) {
                    child = GetVisualChild<T>(v);
                }
                if (child != null) {
                    break;
                }
            }
            return child;
        }

        #endregion Methods
    }
}
