/*
 * Lays out the items of an ItemsControl as fixed-size tiles, filling each row left to right. It
 * creates containers only for the rows that cross the vertical viewport. Measure first refreshes
 * the extent and viewport, then works out the visible index range from the vertical offset,
 * realizes containers for that range in item order, and removes all others. Arrange places each
 * realized child from its item index, shifted up by the offset. The offset changes only through
 * SetVerticalOffset, which clamps it and invalidates measure, so each scroll triggers a new
 * realization pass; horizontal scrolling does nothing.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Items panel laying its items out as tiles of ChildWidth x ChildHeight, row after row, that
    /// creates containers only for the rows in view and scrolls vertically by pixels
    /// (ListViewExtensions centers an item in it).
    /// </summary>
    public class VirtualizingTilePanel : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Both tile sizes affect measure and arrange, so changing one re-runs realization and
        /// layout; each defaults to 100.
        /// </summary>
        public static readonly DependencyProperty ChildWidthProperty = DependencyProperty.Register(
            "ChildWidth", typeof(double), typeof(VirtualizingTilePanel),
            new FrameworkPropertyMetadata(100d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ChildHeightProperty = DependencyProperty.Register(
            "ChildHeight", typeof(double), typeof(VirtualizingTilePanel),
            new FrameworkPropertyMetadata(100d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Set by UpdateScrollInfo to tiles per row times ChildWidth by rows times ChildHeight.
        /// </summary>
        private Size extent = new Size(0, 0);
        /// <summary>
        /// The last size given to measure or arrange; it may be infinite.
        /// </summary>
        private Size viewport = new Size(0, 0);
        /// <summary>
        /// Only Y is ever changed; X stays 0.
        /// </summary>
        private Point offset;

        public double ChildWidth
        {
            get { return (double)GetValue(ChildWidthProperty); }
            set { SetValue(ChildWidthProperty, value); }
        }

        public double ChildHeight
        {
            get { return (double)GetValue(ChildHeightProperty); }
            set { SetValue(ChildHeightProperty, value); }
        }

        /// <summary>
        /// Tiles per row for the current width, at least 1.
        /// </summary>
        public int ChildrenPerRow
        {
            get
            {
                // An infinite or non-positive width falls back to ChildWidth, giving 1 per row.
                // Width 350 with ChildWidth 100 gives floor(3.5) = 3.
                double width = double.IsInfinity(this.viewport.Width) || this.viewport.Width <= 0 ? this.ChildWidth : this.viewport.Width;
                return Math.Max(1, (int)Math.Floor(width / this.ChildWidth));
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
            int itemCount = itemsControl == null ? 0 : itemsControl.Items.Count;

            // Must run before GetVisibleRange, which reads the viewport and offset that this sets.
            this.UpdateScrollInfo(availableSize, itemCount);

            int firstIndex, lastIndex;
            this.GetVisibleRange(out firstIndex, out lastIndex, itemCount);

            IItemContainerGenerator generator = this.ItemContainerGenerator;
            if (generator != null && itemCount > 0)
            {
                GeneratorPosition startPosition = generator.GeneratorPositionFromIndex(firstIndex);
                // An Offset of 0 means Index is an already realized container, so the child slot
                // is that Index; otherwise the position is relative to the realized item at Index
                // and the new child belongs after it.
                int childIndex = startPosition.Offset == 0 ? startPosition.Index : startPosition.Index + 1;
                // Passing true lets generation start at an already realized item, so existing
                // containers come back with newlyRealized false instead of being created again.
                using (generator.StartAt(startPosition, GeneratorDirection.Forward, true))
                {
                    for (int itemIndex = firstIndex; itemIndex <= lastIndex; itemIndex++, childIndex++)
                    {
                        bool newlyRealized;
                        var child = (UIElement)generator.GenerateNext(out newlyRealized);
                        if (newlyRealized)
                        {
                            // Appending or inserting at childIndex keeps InternalChildren in item
                            // order, which Arrange and CleanUpItems rely on when mapping a child
                            // slot back to an item index.
                            if (childIndex >= this.InternalChildren.Count)
                            {
                                this.AddInternalChild(child);
                            }
                            else
                            {
                                this.InsertInternalChild(childIndex, child);
                            }

                            generator.PrepareItemContainer(child);
                        }

                        // Each child is measured at exactly the tile size, whatever it would
                        // prefer.
                        child.Measure(new Size(this.ChildWidth, this.ChildHeight));
                    }
                }
            }

            this.CleanUpItems(firstIndex, lastIndex);

            // Under an infinite constraint the panel asks for its full extent in that direction.
            return new Size(double.IsInfinity(availableSize.Width) ? this.extent.Width : availableSize.Width,
                            double.IsInfinity(availableSize.Height) ? this.extent.Height : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator generator = this.ItemContainerGenerator;
            // The final size replaces the viewport taken in measure.
            this.UpdateScrollInfo(finalSize, ItemsControl.GetItemsOwner(this) == null ? 0 : ItemsControl.GetItemsOwner(this).Items.Count);

            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                UIElement child = this.InternalChildren[i];
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                // With 3 per row, item 7 is row 2, column 1, and is placed at x 100 and y 200
                // minus the offset when tiles are 100.
                int row = itemIndex / this.ChildrenPerRow;
                int column = itemIndex % this.ChildrenPerRow;
                child.Arrange(new Rect(column * this.ChildWidth, row * this.ChildHeight - this.offset.Y, this.ChildWidth, this.ChildHeight));
            }

            return finalSize;
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            // Add and Reset are not handled here.
            if (args.Action == NotifyCollectionChangedAction.Remove || args.Action == NotifyCollectionChangedAction.Replace || args.Action == NotifyCollectionChangedAction.Move)
            {
                this.RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
            }
        }

        private void GetVisibleRange(out int firstIndex, out int lastIndex, int itemCount)
        {
            int perRow = this.ChildrenPerRow;
            // With offset 250, ChildHeight 100, viewport height 300 and 3 per row, first is
            // floor(2.5)*3 = 6 and last is ceil(5.5)*3-1 = 17. Partly visible rows are included.
            firstIndex = (int)Math.Floor(this.offset.Y / this.ChildHeight) * perRow;
            lastIndex = (int)Math.Ceiling((this.offset.Y + this.viewport.Height) / this.ChildHeight) * perRow - 1;
            // With no items, first becomes 0 and last -1, so the next cleanup removes every child.
            firstIndex = Math.Max(0, Math.Min(firstIndex, itemCount - 1));
            lastIndex = Math.Min(lastIndex, itemCount - 1);
        }

        private void CleanUpItems(int firstIndex, int lastIndex)
        {
            IRecyclingItemContainerGenerator generator = this.ItemContainerGenerator as IRecyclingItemContainerGenerator;
            // Without a recycling generator, no children are removed.
            if (generator == null)
            {
                return;
            }

            // Going backwards means removing the child at i does not shift the slots still to be
            // visited.
            for (int i = this.InternalChildren.Count - 1; i >= 0; i--)
            {
                var position = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(position);
                if (itemIndex < firstIndex || itemIndex > lastIndex)
                {
                    // Removes the container from the generator and then from the children, keeping
                    // both in step.
                    generator.Remove(position, 1);
                    this.RemoveInternalChildRange(i, 1);
                }
            }
        }

        private void UpdateScrollInfo(Size availableSize, int itemCount)
        {
            this.viewport = availableSize;
            // 10 items at 3 per row give ceil(3.33) = 4 rows, so an extent height of 400 for
            // 100-pixel tiles.
            int rows = (int)Math.Ceiling(itemCount / (double)this.ChildrenPerRow);
            this.extent = new Size(this.ChildrenPerRow * this.ChildWidth, rows * this.ChildHeight);
            // Re-clamps the current offset to the new extent, for example after items are removed.
            this.SetVerticalOffset(this.offset.Y);
            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }
        }

        #region IScrollInfo

        public bool CanHorizontallyScroll { get; set; }

        public bool CanVerticallyScroll { get; set; }

        public double ExtentWidth { get { return this.extent.Width; } }

        public double ExtentHeight { get { return this.extent.Height; } }

        public double ViewportWidth { get { return this.viewport.Width; } }

        public double ViewportHeight { get { return this.viewport.Height; } }

        public double HorizontalOffset { get { return this.offset.X; } }

        public double VerticalOffset { get { return this.offset.Y; } }

        public ScrollViewer ScrollOwner { get; set; }

        /// <summary>
        /// Line and wheel steps are 10 pixels and go through SetVerticalOffset, so they stay
        /// clamped.
        /// </summary>
        public void LineUp() { this.SetVerticalOffset(this.VerticalOffset - 10); }

        public void LineDown() { this.SetVerticalOffset(this.VerticalOffset + 10); }

        /// <summary>
        /// Page steps move by one viewport height.
        /// </summary>
        public void PageUp() { this.SetVerticalOffset(this.VerticalOffset - this.viewport.Height); }

        public void PageDown() { this.SetVerticalOffset(this.VerticalOffset + this.viewport.Height); }

        public void MouseWheelUp() { this.SetVerticalOffset(this.VerticalOffset - 10); }

        public void MouseWheelDown() { this.SetVerticalOffset(this.VerticalOffset + 10); }

        /// <summary>
        /// Horizontal scrolling commands leave the offset unchanged.
        /// </summary>
        public void LineLeft() { }

        public void LineRight() { }

        public void PageLeft() { }

        public void PageRight() { }

        public void MouseWheelLeft() { }

        public void MouseWheelRight() { }

        public void SetHorizontalOffset(double horizontalOffset) { }

        /// <summary>
        /// Clamped to 0 .. ExtentHeight - ViewportHeight.
        /// </summary>
        public void SetVerticalOffset(double verticalOffset)
        {
            // Extent 400 and viewport 300 give a maximum of 100, so a request of 150 becomes 100.
            // An infinite viewport height forces the offset to 0.
            double maxOffset = Math.Max(0, this.extent.Height - this.viewport.Height);
            double clamped = double.IsInfinity(this.viewport.Height) ? 0 : Math.Max(0, Math.Min(verticalOffset, maxOffset));
            // When the offset is unchanged nothing is invalidated, so the call from
            // UpdateScrollInfo inside measure does not queue another measure pass.
            if (clamped != this.offset.Y)
            {
                this.offset.Y = clamped;
                if (this.ScrollOwner != null)
                {
                    this.ScrollOwner.InvalidateScrollInfo();
                }

                this.InvalidateMeasure();
            }
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Returns the rectangle as given and does not move the offset.
            return rectangle;
        }

        #endregion
    }
}
