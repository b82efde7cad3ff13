/*
 * Scrolls an element into view inside a ScrollViewer whose ancestor ItemsControl may use
 * StickyHeadersBehavior, keeping it clear of headers stuck at the top and bottom. Both public
 * entry points call one private method that either aligns the element just below the top headers
 * or also subtracts half the viewport to center it. When sticky headers are off, plain
 * BringIntoView is used instead. Scrolling is animated with a DoubleAnimation stored by
 * ScrollViewerBehavior, or jumps when none is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Solvanex.UI.Behaviors;
using Solvanex.UI.Helpers;
using PostSharp.Patterns.Contracts;

namespace Solvanex.UI.Extensions
{
    public static class FrameworkElementExtensions
    {
        public static void BringIntoStickyHeaderedView([NotNull] this FrameworkElement element, bool animate = true)
        {
            element.BringIntoStickyHeaderedView(false, animate);
        }

        public static void BringIntoStickyHeaderedViewCentered([NotNull] this FrameworkElement element, bool animate = true)
        {
            element.BringIntoStickyHeaderedView(true, animate);
        }

        static void BringIntoStickyHeaderedView([NotNull] this FrameworkElement element, bool isCentered, bool animate)
        {
            // Both ancestors are needed; without a ScrollViewer and an ItemsControl above it the
            // call does nothing.
            var scrollViewer = UIHelper.FindParent<ScrollViewer>(element);
            if (scrollViewer == null)
            {
                return;
            }

            var itemsControl = UIHelper.FindParent<ItemsControl>(scrollViewer);
            if (itemsControl == null)
            {
                return;
            }

            if (!(bool)itemsControl.GetValue(StickyHeadersBehavior.IsEnabledProperty))
            {
                element.BringIntoView();
                return;
            }

            var viewHeight = isCentered ? scrollViewer.ViewportHeight / 2 : 0;
            var headerHeight = (double)itemsControl.GetValue(StickyHeadersBehavior.HeaderHeightProperty);
            var scrollOffset = GetScrollOffset(element, scrollViewer);
            int topCount;
            int bottomCount;
            // How many headers are stuck above and below is taken from StickyHeadersBehavior for
            // the element's current offset.
            StickyHeadersBehavior.ComputeStickHeaderCount(itemsControl, scrollOffset, out topCount, out bottomCount);

            var topStickyHeader = topCount * headerHeight;
            var bottomStickyHeader = bottomCount * headerHeight;
            var itemStartScrollOffset = scrollOffset;

            // Available space is between sticky headers
            var availableHeight = scrollViewer.ViewportHeight - topStickyHeader - bottomStickyHeader;

            // Checks top and bottom
            if (itemStartScrollOffset <= topStickyHeader || itemStartScrollOffset + element.ActualHeight >= availableHeight)
            {
                // Example: offset 30 with one 40-pixel top header moves VerticalOffset by 30 - 40
                // = -10, so the element lands just below the header; centering also subtracts half
                // the viewport.
                var newScroll = scrollViewer.VerticalOffset + itemStartScrollOffset - topStickyHeader - viewHeight;
                if (animate)
                {
                    ScrollToVerticalOffsetWithAnimation(scrollViewer, newScroll);
                }
                else
                {
                    scrollViewer.ScrollToVerticalOffset(newScroll);
                }
            }
        }

        static double GetScrollOffset([NotNull] FrameworkElement element, [NotNull] ScrollViewer scrollViewer)
        {
            // Returns the element's top edge in the ScrollViewer's coordinates, negative when
            // scrolled above it; TransformToAncestor requires the ScrollViewer to be a visual
            // ancestor.
            var controlArea = new Rect(new Point(), element.RenderSize);
            var offset = element.TransformToAncestor(scrollViewer).TransformBounds(controlArea);
            return offset.Top;
        }

        static void ScrollToVerticalOffsetWithAnimation(ScrollViewer scrollViewer, double verticalOffset)
        {
            // The stored animation is reused, with From and To reset for each scroll; without one
            // the offset is set at once.
            var animation = scrollViewer.GetValue(ScrollViewerBehavior.VerticalAnimationProperty) as DoubleAnimation;
            if (animation != null)
            {
                animation.From = scrollViewer.VerticalOffset;
                animation.To = verticalOffset;

                var storyboard = new Storyboard();
                Storyboard.SetTarget(animation, scrollViewer);
                storyboard.Children.Add(animation);
                storyboard.Begin();
            }
            else
            {
                scrollViewer.ScrollToVerticalOffset(verticalOffset);
            }
        }
    }
}
