/*
 * Works out which items of an ItemsControl need a pinned copy of their header at the top or bottom
 * of its scroll viewer, because their header row is not fully in view, and publishes them into the
 * TopDataItems and BottomDataItems attached collections for the UI to bind. Changing IsEnabled
 * creates one holder per control, kept in a weak table, and gives the control its own collections
 * if it still uses the shared defaults. Once the control is loaded, the holder finds a
 * ScrollViewer inside it and recomputes on that viewer's Loaded event and on each ScrollChanged.
 * ComputeStickHeaderCount returns the sizes of the same computation without touching the
 * collections.
 */
namespace Solvanex.UI.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using PelveNex.Extensions;
    using PelveNex.Helpers;
    using PostSharp.Patterns.Contracts;
    using Solvanex.UI.Helpers;

    public class StickyHeadersBehavior
    {
        #region Enums

        /// <summary>
        /// Where an item's header row falls relative to the visible band: above it, fully inside
        /// it, or otherwise, meaning below it or cut off at its bottom edge.
        /// </summary>
        private enum StickHeaderPosition
        {
            Top = 0,

            NotNeeded = 1,

            Bottom = 2
        }

        #endregion

        #region Fields

        /// <summary>
        /// This default collection instance is shared by every control that never sets its own, so
        /// an enabled control without its own collection is given a fresh one.
        /// </summary>
        public static readonly DependencyProperty BottomDataItemsProperty = DependencyProperty.RegisterAttached(
            "BottomDataItems", typeof(ObservableCollection<object>), typeof(StickyHeadersBehavior), new PropertyMetadata(new ObservableCollection<object>()));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(StickyHeadersBehavior), new UIPropertyMetadata(false, OnIsEnabledChanged));

        /// <summary>
        /// Shares one default instance across controls, just like BottomDataItems, until
        /// EnsureOwnCollection replaces it.
        /// </summary>
        public static readonly DependencyProperty TopDataItemsProperty = DependencyProperty.RegisterAttached(
            "TopDataItems", typeof(ObservableCollection<object>), typeof(StickyHeadersBehavior), new PropertyMetadata(new ObservableCollection<object>()));

        /// <summary>
        /// Height assumed for every header row and reserved once per pinned header; with no default
        /// metadata it reads 0.0 until set.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.RegisterAttached(
            "HeaderHeight", typeof(double), typeof(StickyHeadersBehavior));

        /// <summary>
        /// Holders are keyed weakly by control, so a holder lives only as long as its control.
        /// </summary>
        private static readonly ConditionalWeakTable<ItemsControl, ItemsControlHolder> ItemsControlsHolder = new ConditionalWeakTable<ItemsControl, ItemsControlHolder>();

        #endregion

        #region Other Methods

        public static ObservableCollection<object> GetBottomDataItems(DependencyObject element)
        {
            return (ObservableCollection<object>)element.GetValue(BottomDataItemsProperty);
        }

        public static bool GetIsEnabled(Control control)
        {
            return (bool)control.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(Control control, bool value)
        {
            control.SetValue(IsEnabledProperty, value);
        }

        public static ObservableCollection<object> GetTopDataItems(DependencyObject element)
        {
            return (ObservableCollection<object>)element.GetValue(TopDataItemsProperty);
        }

        public static double GetHeaderHeight(Control control)
        {
            return (double)control.GetValue(HeaderHeightProperty);
        }

        public static void SetHeaderHeight(Control control, double value)
        {
            control.SetValue(HeaderHeightProperty, value);
        }

        /// <summary>
        /// Yields 0 and 0 for a control whose IsEnabled never changed; once a holder exists, it
        /// computes whatever the current flag is.
        /// </summary>
        public static void ComputeStickHeaderCount(ItemsControl itemsControl, double verticalOffset, out int topHeaderCount, out int bottomHeaderCount)
        {
            topHeaderCount = 0;
            bottomHeaderCount = 0;

            ItemsControlHolder itemsControlHolder;

            if (ItemsControlsHolder.TryGetValue(itemsControl, out itemsControlHolder))
            {
                itemsControlHolder.ComputeStickyHeaderCount(out topHeaderCount, out bottomHeaderCount);
            }
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControl itemsControl = d as ItemsControl;

            if (itemsControl != null)
            {
                ItemsControlHolder itemsControlHolder;

                if (!ItemsControlsHolder.TryGetValue(itemsControl, out itemsControlHolder))
                {
                    itemsControlHolder = new ItemsControlHolder(itemsControl);
                    ItemsControlsHolder.Add(itemsControl, itemsControlHolder);
                    // This runs only when the holder is first made, so the control's own
                    // collections are swapped in once.
                    EnsureOwnCollection(itemsControl, TopDataItemsProperty);
                    EnsureOwnCollection(itemsControl, BottomDataItemsProperty);
                }

                itemsControlHolder.IsEnabled = (bool)e.NewValue;
            }
        }

        private static void EnsureOwnCollection(DependencyObject element, DependencyProperty property)
        {
            // A Default source means no local value, style or binding supplied the collection;
            // SetCurrentValue then gives this control a fresh one without making it a local value.
            if (DependencyPropertyHelper.GetValueSource(element, property).BaseValueSource == BaseValueSource.Default)
            {
                element.SetCurrentValue(property, new ObservableCollection<object>());
            }
        }

        #endregion

        #region Nested types

        private class ItemsControlHolder
        {
            #region Fields

            private readonly ItemsControl itemsControl;
            private bool isEnabled;

            #endregion

            #region Other Methods

            public ItemsControlHolder([NotNull] ItemsControl itemsControl)
            {
                Argument.IsNotNull(() => itemsControl);

                this.itemsControl = itemsControl;
            }

            /// <summary>
            /// Setter only. On a loaded control the change subscribes or unsubscribes at once;
            /// otherwise the work waits for Loaded, which reads the flag as it stands at that time.
            /// </summary>
            public bool IsEnabled
            {
                set
                {
                    if (isEnabled != value)
                    {
                        isEnabled = value;

                        if (itemsControl.IsLoaded)
                        {
                            if (isEnabled)
                            {
                                this.RegisterEvents();
                            }
                            else
                            {
                                this.UnregisterEvents();
                            }
                        }
                        else
                        {
                            itemsControl.Loaded += this.OnLoaded;
                        }
                    }
                }
            }

            public void ComputeStickyHeaderCount(out int topHeaderCount, out int bottomHeaderCount)
            {
                IList<object> topHeaders, bottomHeaders;

                this.GetStickyHeaders(out topHeaders, out bottomHeaders);

                topHeaderCount = topHeaders.Count;
                bottomHeaderCount = bottomHeaders.Count;
            }

            private ScrollViewer GetInternalScrollViewer()
            {
                // The viewer is searched for afresh on every call rather than cached.
                return UIHelper.FindChild<ScrollViewer>(itemsControl, null);
            }

            /// <summary>
            /// Builds a visible band that runs from topOffset down to the viewport height, minus
            /// bottomOffset and any visible horizontal scroll bar, clamped at zero height; the
            /// header rectangle sits at the container's top. Example: viewport 300 high, topOffset
            /// 40, bottomOffset 60, no scroll bar gives the band 40 to 240; with header 20, a
            /// container at y 100 overlaps fully (NotNeeded), one at y 30 overlaps 10 and starts
            /// above 40 (Top), one at y 235 overlaps 5 (Bottom). A header with no overlap at all
            /// also falls through to the Top/Bottom test.
            /// </summary>
            private StickHeaderPosition GetItemContainerRelativePosition(ScrollViewer scrollViewer, FrameworkElement element, double headerHeight, double topOffset, double bottomOffset)
            {
                Rect scrollViewerRect = new Rect(
                        0,
                        topOffset,
                        scrollViewer.RenderSize.Width,
                        Math.Max(0, scrollViewer.RenderSize.Height - topOffset - bottomOffset - this.GetHorizontalScrollBarHeight(scrollViewer)));

                Point translatedPoint = element.TranslatePoint(new Point(), scrollViewer);
                Rect itemContainerRect = new Rect(0, translatedPoint.Y, element.RenderSize.Width, headerHeight);
                Rect intersectionRect = Rect.Intersect(scrollViewerRect, itemContainerRect);

                if (MathHelper.IsEqualTo(intersectionRect.Height, headerHeight))
                {
                        return StickHeaderPosition.NotNeeded;
                }

                if (scrollViewerRect.Top > itemContainerRect.Top)
                {
                    return StickHeaderPosition.Top;
                }

                return StickHeaderPosition.Bottom;
            }

            /// <summary>
            /// A visible horizontal bar covers the bottom of the viewport, so its height shrinks
            /// the band; a missing or hidden bar counts as 0.
            /// </summary>
            private double GetHorizontalScrollBarHeight(ScrollViewer scrollViewer)
            {
                ScrollBar horizontalScrollBar = scrollViewer.Template.FindName("PART_HorizontalScrollBar", scrollViewer) as ScrollBar;

                if (horizontalScrollBar != null && horizontalScrollBar.IsVisible)
                {
                    return horizontalScrollBar.ActualHeight;
                }

                return 0;
            }

            /// <summary>
            /// Runs once per subscription and applies whatever the flag is at load time.
            /// </summary>
            private void OnLoaded(object sender, RoutedEventArgs e)
            {
                itemsControl.Loaded -= this.OnLoaded;

                if (isEnabled)
                {
                    this.RegisterEvents();
                }
                else
                {
                    this.UnregisterEvents();
                }
            }

            /// <summary>
            /// Computes once when the viewer loads and then detaches; if the viewer was already
            /// loaded at registration, the first update waits for a scroll change.
            /// </summary>
            private void OnScrollViewerLoaded(object sender, RoutedEventArgs e)
            {
                ScrollViewer scrollViewer = (ScrollViewer)sender;
                scrollViewer.Loaded -= this.OnScrollViewerLoaded;

                this.UpdateTopAndBottomHeaders();
            }

            private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
            {
                this.UpdateTopAndBottomHeaders();
            }

            private void GetStickyHeaders(out IList<object> topHeaders, out IList<object> bottomHeaders)
            {
                ScrollViewer scrollViewer = this.GetInternalScrollViewer();

                // ItemsSource, when set, takes precedence over Items; either way the sequence is
                // copied, so later edits to it do not affect this pass.
                IList<object> items = (itemsControl.ItemsSource ?? itemsControl.Items).Cast<object>().ToList();
                IList<object> computedTopHeaders = new List<object>();
                IList<object> computedBottomHeaders = new List<object>();

                // With no viewer or no items, both results stay empty.
                if (scrollViewer != null && items.Any())
                {
                    var itemControlContainerGenerator = itemsControl.ItemContainerGenerator;
                    if (itemControlContainerGenerator != null)
                    {
                        object partialItem = null;
                        double headerHeight = StickyHeadersBehavior.GetHeaderHeight(itemsControl);
                        var tmpItems = items.ToList();
                        // Space reserved below the band for the headers after the current one; it
                        // drops by one header for each realized container. Example: four items
                        // with header 20 are tested with 60, 40, 20 and 0 reserved.
                        double headerOffset = (tmpItems.Count - 1) * headerHeight;

                        foreach (object item in tmpItems)
                        {
                            var element = itemControlContainerGenerator.ContainerFromItem(item) as FrameworkElement;

                            // An item with no realized container, as happens under virtualization,
                            // is treated as a Top header.
                            StickHeaderPosition position = StickHeaderPosition.Top;
                            if (element != null)
                            {
                                // The band starts below the headers already pinned at the top, so
                                // each pinned header pushes the next test down by HeaderHeight.
                                double topOffset = computedTopHeaders.Count * headerHeight;

                                position = this.GetItemContainerRelativePosition(scrollViewer, element, headerHeight, topOffset, headerOffset);
                                headerOffset -= headerHeight;
                            }

                            // Fully visible headers are pinned nowhere; a Bottom or Top result
                            // joins the matching list.
                            if (position == StickHeaderPosition.NotNeeded)
                            {
                                partialItem = item;
                            }
                            else if (position == StickHeaderPosition.Bottom)
                            {
                                computedBottomHeaders.Add(item);
                            }
                            else if (position == StickHeaderPosition.Top || partialItem == null)
                            {
                                computedTopHeaders.Add(item);
                            }
                        }
                    }
                }

                // Both lists are put back in source order by each item's index in the copied
                // sequence.
                topHeaders = computedTopHeaders.OrderBy(items.IndexOf).ToList();
                bottomHeaders = computedBottomHeaders.OrderBy(items.IndexOf).ToList();
            }

            /// <summary>
            /// The bound collections are cleared and refilled in place, so anything bound to them
            /// keeps the same instances and sees the change through collection notifications.
            /// </summary>
            private void UpdateTopAndBottomHeaders()
            {
                IList<object> topDataItems = StickyHeadersBehavior.GetTopDataItems(itemsControl);
                IList<object> bottomDataItems = StickyHeadersBehavior.GetBottomDataItems(itemsControl);

                IList<object> topHeaders;
                IList<object> bottomHeaders;
                this.GetStickyHeaders(out topHeaders, out bottomHeaders);

                topDataItems.Clear();

                topHeaders.ForEach(topDataItems.Add);

                bottomDataItems.Clear();

                bottomHeaders.ForEach(bottomDataItems.Add);
            }

            private void RegisterEvents()
            {
                // Applying the template first makes the inner ScrollViewer exist before the
                // search; if none is found, no events are attached and the collections are never
                // updated.
                itemsControl.ApplyTemplate();

                ScrollViewer scrollViewer = this.GetInternalScrollViewer();

                if (scrollViewer != null)
                {
                    this.RegisterEvents(scrollViewer);
                }
            }

            private void RegisterEvents(ScrollViewer scrollViewer)
            {
                scrollViewer.Loaded += this.OnScrollViewerLoaded;
                scrollViewer.ScrollChanged += this.OnScrollChanged;
            }

            private void UnregisterEvents()
            {
                ScrollViewer scrollViewer = this.GetInternalScrollViewer();

                if (scrollViewer != null)
                {
                    this.UnregisterEvents(scrollViewer);
                }
            }

            private void UnregisterEvents(ScrollViewer scrollViewer)
            {
                scrollViewer.ScrollChanged -= this.OnScrollChanged;
            }

            #endregion
        }

        #endregion
    }
}
