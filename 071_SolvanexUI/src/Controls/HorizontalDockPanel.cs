/*
 * Lays children out on one row, docked left, right or centered by an attached property, and moves
 * children that don't fit into a WrapPanel inside a Popup. Each measure pass does one of two
 * things. It moves row children out in ascending OverflowIndex order until the row fits, or it
 * brings them back in descending order while they fit. It then hides doubled separators and
 * updates HasOverflow, which shows a right-docked toggle button two-way bound to the popup's
 * IsOpen. A dictionary of original positions lets returning children be reinserted where they were
 * and keeps the popup list in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using PelveNex.Extensions;

namespace Solvanex.UI.Controls
{
    public class HorizontalDockPanel : Panel
    {
        /// <summary>
        /// Set after each measure pass. It is true while the overflow panel holds a visible child
        /// with nonzero width.
        /// </summary>
        public static readonly DependencyProperty HasOverflowProperty =
            DependencyProperty.Register("HasOverflow", typeof(bool), typeof(HorizontalDockPanel), new UIPropertyMetadata(false));
        /// <summary>
        /// Attached dock side read by GetDockEx. Children that never set it default to Left, and
        /// the toggle button is set to Right.
        /// </summary>
        public static readonly DependencyProperty DockExProperty =
            DependencyProperty.RegisterAttached("HorizontalDock", typeof(HorizontalDock), typeof(HorizontalDockPanel), new UIPropertyMetadata(HorizontalDock.Left));
        /// <summary>
        /// Attached overflow order: lower values leave the row first and come back last. The
        /// default is 0, and children with equal values keep their child-list order because OrderBy
        /// is stable.
        /// </summary>
        public static readonly DependencyProperty OverflowIndexProperty =
            DependencyProperty.RegisterAttached("OverflowIndex", typeof(int), typeof(HorizontalDockPanel), new UIPropertyMetadata(0));

        public static HorizontalDock GetDockEx(DependencyObject d)
        {
            return (HorizontalDock)d.GetValue(DockExProperty);
        }

        public static void SetDockEx(DependencyObject d, HorizontalDock value)
        {
            d.SetValue(DockExProperty, value);
        }

        public static int GetOverflowIndex(DependencyObject d)
        {
            return (int)d.GetValue(OverflowIndexProperty);
        }

        public static void SetOverflowIndex(DependencyObject d, int value)
        {
            d.SetValue(OverflowIndexProperty, value);
        }

        public HorizontalDockPanel()
        {
            // Starts collapsed; SetupOverflowToggleButton later binds its Visibility and IsEnabled
            // to HasOverflow.
            this.toggleButton = new ToggleButton
            {
                Name = "OverflowButton",
                Style = this.FindResource("ToolBarOverflowButtonStyle") as Style,
                ClickMode = System.Windows.Controls.ClickMode.Release,
                Visibility = Visibility.Collapsed
            };
            // Assigned through the property setter. The setter builds the overflow WrapPanel, adds
            // the popup as child 0 and binds the button's IsChecked, so the button added next
            // becomes child 1.
            this.OverflowPopup = new Popup
            {
                StaysOpen = false,
                Placement = PlacementMode.Bottom,
                PopupAnimation = PopupAnimation.Slide,
                Focusable = false
            };

            this.SetupOverflowToggleButton();
        }

        public bool HasOverflow
        {
            get
            {
                return (bool)this.GetValue(HasOverflowProperty);
            }
            private set
            {
                this.SetValue(HasOverflowProperty, value);
            }
        }

        public Popup OverflowPopup
        {
            get
            {
                return this.overflowPopup;
            }
            // Swaps in the new popup and moves any overflowed children to a fresh panel. A null
            // value leaves the popup unchanged, but the IsChecked binding is still rebuilt against
            // the current popup.
            set
            {
                this.ChangeOverflowPopup(value);
                this.SetupOverflowButtonBinding();
            }
        }

        public ToggleButton OverflowButton
        {
            get
            {
                return this.toggleButton;
            }
        }

        /// <summary>
        /// Left is the default. A child with any value other than these three falls in none of the
        /// groups in ArrangeOverride and is not arranged.
        /// </summary>
        public enum HorizontalDock
        {
            Left = 0,
            Right = 2,
            Center = 100
        }

        
        /// <summary>
        /// Steps run in order: reset separators, measure, shift children to or from overflow by
        /// width, hide doubled separators, update HasOverflow, then restore overflow order. Returns
        /// the full constraint, so the panel takes all space offered; an infinite dimension is
        /// replaced by the space the children occupy.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            this.ResetSeparatorVisibility();
            this.MeasureChildren(constraint);

            var totalOccupiedSpace = this.CalculateOccupiedSpace();
            // Equal widths leave both lists as they are. With an infinite width the else branch
            // runs, and every overflowed child fits back into the row.
            if (totalOccupiedSpace > constraint.Width)
            {
                this.MoveToOverflow(totalOccupiedSpace, constraint.Width);
            }
            else if (totalOccupiedSpace < constraint.Width)
            {
                this.RemoveFromOverflow(totalOccupiedSpace, constraint.Width);
            }

            this.UpdateSeparatorVisibility();
            this.UpdateOverflowVisibility();
            this.ReorderOverflow();

            // For an unbounded height the tallest row child sets the height, or 0 when the row is
            // empty.
            return new Size(
                double.IsInfinity(constraint.Width) ? this.CalculateOccupiedSpace() : constraint.Width,
                double.IsInfinity(constraint.Height) ? this.GetInternalElements().Select(x => x.DesiredSize.Height).DefaultIfEmpty(0).Max() : constraint.Height);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Hidden children are kept so they still take up their width; only collapsed ones are
            // dropped.
            var renderedChildren = this.GetInternalElements().Where(x => x.Visibility != Visibility.Collapsed).ToList();
            renderedChildren.Remove(this.toggleButton);
            // The button is re-added last even when collapsed, so it is the last Right child and
            // lands at the far right edge. While collapsed its measured width is zero.
            renderedChildren.Add(this.toggleButton);

            this.toggleButton.Measure(arrangeSize);
            var centerOverlapWidth = this.CalculateCenterOverlap(renderedChildren, arrangeSize.Width);
            var isCenterContentOverlaping = centerOverlapWidth > 0;

            // draw from left to right
            double leftOffset = 0;
            var painterChildren = renderedChildren.Where(x => GetDockEx(x) == HorizontalDock.Left);
            if (isCenterContentOverlaping)
            {
                // When the centered block would collide with a side group, it is drawn straight
                // after the left children instead of being centered.
                painterChildren = painterChildren.Union(renderedChildren.Where(x => GetDockEx(x) == HorizontalDock.Center));
            }

            foreach (var child in painterChildren)
            {
                var rect = new Rect(
                    leftOffset,
                    this.GetChildVerticalOffset(child, arrangeSize.Height),
                    child.DesiredSize.Width,
                    child.DesiredSize.Height);
                leftOffset += rect.Width;
                child.Arrange(rect);
            }

            // draw from right to left
            double rightOffset = arrangeSize.Width;
            // Right children are taken last-first, so the final one in the list ends up against
            // the right edge.
            foreach (var child in renderedChildren.Where(x => GetDockEx(x) == HorizontalDock.Right).Reverse())
            {
                var rect = new Rect(
                    rightOffset - child.DesiredSize.Width,
                    this.GetChildVerticalOffset(child, arrangeSize.Height),
                    child.DesiredSize.Width,
                    child.DesiredSize.Height);
                rightOffset -= rect.Width;
                child.Arrange(rect);
            }

            if (!isCenterContentOverlaping)
            {
                var centerContents = renderedChildren.Where(x => GetDockEx(x) == HorizontalDock.Center);
                var centerContentOccupiedSpace = centerContents.Sum(x => x.DesiredSize.Width);
                if (centerContentOccupiedSpace > 0)
                {
                    // Example: width 300 and center children totalling 100 start at 100 and end at
                    // 200.
                    double centerOffset = (arrangeSize.Width - centerContentOccupiedSpace) / 2;
                    foreach (var child in centerContents)
                    {
                        var rect = new Rect(
                            centerOffset,
                            this.GetChildVerticalOffset(child, arrangeSize.Height),
                            child.DesiredSize.Width,
                            child.DesiredSize.Height);
                        centerOffset += rect.Width;
                        child.Arrange(rect);
                    }
                }
            }

            return arrangeSize;
        }


        private void SetupOverflowToggleButton()
        {
            // Docked right and given the highest OverflowIndex, the button sorts last in any
            // ordering by that index.
            SetDockEx(this.toggleButton, HorizontalDock.Right);
            SetOverflowIndex(this.toggleButton, int.MaxValue);

            var binding = new Binding("HasOverflow")
            {
                Source = this,
                Mode = BindingMode.OneWay,
                Converter = new BooleanToVisibilityConverter()
            };
            // BooleanToVisibilityConverter maps false to Collapsed, so the button takes no width
            // until something overflows.
            this.toggleButton.SetBinding(VisibilityProperty, binding);

            binding = new Binding("HasOverflow")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
            this.toggleButton.SetBinding(IsEnabledProperty, binding);

            // Added after the popup, which makes it the second child; UpdateSeparatorVisibility
            // skips these first two.
            this.InternalChildren.Add(this.toggleButton);
        }

        private void SetupOverflowButtonBinding()
        {
            // Clearing first drops the binding to a replaced popup. With TwoWay, clicking the
            // button opens the popup, and the popup closing on an outside click (StaysOpen is
            // false) unchecks the button.
            BindingOperations.ClearBinding(this.toggleButton, ToggleButton.IsCheckedProperty);
            var binding = new Binding("IsOpen")
            {
                Source = this.overflowPopup,
                Mode = BindingMode.TwoWay
            };
            this.toggleButton.SetBinding(ToggleButton.IsCheckedProperty, binding);
        }


        private void MeasureChildren(Size constraint)
        {
            // Overflowed children are measured too, so their DesiredSize is current when
            // RemoveFromOverflow checks whether they fit back.
            var measuredElements = this.GetInternalElements().Union(this.GetOverflowElements()).ToArray();

            measuredElements.ForEach(x => x.Measure(constraint));

            measuredElements.ForEach(x => x.Measure(constraint));
        }

        private void ReorderOverflow()
        {
            if (this.HasOverflow)
            {
                // Each child is removed and re-added in order of its saved index. The popup then
                // lists them in their original panel order, whatever order they left in.
                this.GetOverflowElements().
                    OrderBy(x => this.overflowElementIndex[x]).
                    ForEach(x =>
                    {
                        this.overflowPanel.Children.Remove(x);
                        this.overflowPanel.Children.Add(x);
                    });
            }
        }

        private double CalculateCenterOverlap(IEnumerable<UIElement> children, double availableWidth)
        {
            // Only Visible children count here, summed per dock side.
            var childrenWidthSum = children.
                Where(x => x.Visibility == Visibility.Visible).
                GroupBy(GetDockEx).
                ToDictionary(group => group.Key, group => group.Sum(x => x.DesiredSize.Width));

            if (childrenWidthSum.Keys.Contains(HorizontalDock.Center))
            {
                double centerWidth;
                childrenWidthSum.TryGetValue(HorizontalDock.Center, out centerWidth);
                double leftWidth;
                childrenWidthSum.TryGetValue(HorizontalDock.Left, out leftWidth);
                double rightWidth;
                childrenWidthSum.TryGetValue(HorizontalDock.Right, out rightWidth);

                // offset is the free width on each side of the centered block, and left and right
                // are how far each side group reaches into it. Example: width 300 and center 100
                // give offset 100. Left 120 and right 50 then give 20 and -50, so 40 is returned.
                var offset = (availableWidth - centerWidth) / 2;
                var left = leftWidth - offset;
                var right = rightWidth - offset;
                return Math.Max(0, Math.Max(left, right) * 2);
            }

            return 0;
        }

        private double CalculateOccupiedSpace()
        {
            // Covers every element still in the row, including separators and the overflow button.
            return this.GetInternalElements().Sum(x => x.DesiredSize.Width);
        }

        private void MoveToOverflow(double totalOccupiedSpace, double availableWidth)
        {
            // Separators, the button, the popup and zero-width children never move here.
            // Separators left behind are handled by UpdateSeparatorVisibility.
            var measuredChildren = this.GetInternalElements().
                Where(x => !(x is Separator || x == this.toggleButton || x == this.overflowPopup) && x.DesiredSize.Width > 0).
                OrderBy(GetOverflowIndex).
                ToList();

            // Example: width 200, total 260, candidates A (index 0, width 40), B (index 0, width
            // 30), C (index 1, width 50). A leaves, giving 220; B leaves, giving 190; C stays.
            while (measuredChildren.Any() && (totalOccupiedSpace > availableWidth))
            {
                var child = measuredChildren.First();
                totalOccupiedSpace -= child.DesiredSize.Width;
                measuredChildren.Remove(child);
                this.MoveChildToOverflow(child);
            }
        }

        private void RemoveFromOverflow(double totalOccupiedSpace, double availableWidth)
        {
            // Reverse puts the most recently moved child first. Because OrderByDescending is
            // stable, children with equal OverflowIndex return in reverse order of leaving.
            var childrenToCheck = this.GetOverflowElements().Reverse().OrderByDescending(GetOverflowIndex).ToList();
            while (childrenToCheck.Any() && (totalOccupiedSpace < availableWidth))
            {
                var child = childrenToCheck.First();
                childrenToCheck.Remove(child);

                var newTotalOccupiedSpace = totalOccupiedSpace + child.DesiredSize.Width;
                if (newTotalOccupiedSpace <= availableWidth)
                {
                    this.RemoveChildFromOverflow(child);
                    totalOccupiedSpace = newTotalOccupiedSpace;
                }
                else
                {
                    // Stops at the first child that doesn't fit rather than trying smaller ones
                    // after it, so the return order is kept.
                    break;
                }
            }
        }

        private void MoveChildToOverflow(FrameworkElement child)
        {
            // Index snapshot taken before the first removal, so it records positions in the full
            // child list; children added later are appended to it. Later lookups in
            // RemoveChildFromOverflow depend on every child being in this dictionary.
            this.SaveChildrenIndex();
            this.InternalChildren.Remove(child);
            this.overflowPanel.Children.Add(child);
        }

        private void RemoveChildFromOverflow(FrameworkElement child)
        {
            this.SaveChildrenIndex();
            var overflowIndex = this.overflowElementIndex[child];
            this.overflowPanel.Children.Remove(child);

            // Inserts before the first row child whose saved index is not smaller, which needs row
            // children to be in ascending saved-index order. Example: saved index 4 with row
            // indexes 0, 1, 2, 3, 5 goes before the child at 5. With no larger index, the child is
            // appended.
            var nextSibling = this.GetInternalElements().SkipWhile(x => this.overflowElementIndex[x] < overflowIndex).FirstOrDefault();
            if (nextSibling == null)
            {
                this.InternalChildren.Add(child);
                return;
            }

            var nextSiblingIndex = this.InternalChildren.IndexOf(nextSibling);
            this.InternalChildren.Insert(nextSiblingIndex, child);
        }

        private void ResetSeparatorVisibility()
        {
            // Unbound separators are made visible before measuring, so one hidden in the last pass
            // gets its real width again. Bound separators are skipped because a local value would
            // replace their binding.
            this.InternalChildren.OfType<UIElement>().
                Where(x => x is Separator && BindingOperations.GetBindingExpression(x, VisibilityProperty) == null).
                ForEach(x => x.Visibility = Visibility.Visible);
        }

        private void UpdateSeparatorVisibility()
        {
            // Skip(2) passes over the popup and the button. Leading zero-width children are then
            // dropped, so a separator right after them counts as first.
            var visibleElements = this.InternalChildren.OfType<UIElement>().Skip(2).SkipWhile(x => x.DesiredSize.Width == 0).ToArray();
            for (int i = 0; i < visibleElements.Length; i++)
            {
                var separator = visibleElements[i] as Separator;
                if (separator != null)
                {
                    // Example: in A, S, B the separator stays visible; in A, S, S, B both
                    // separators collapse; a separator that is first or last in the list
                    // collapses.
                    var hasPreviousSeparator = i == 0 || visibleElements[i - 1] is Separator;
                    var hasNextSeparator = i == visibleElements.Length - 1 || visibleElements[i + 1] is Separator;

                    var bindingExpression = separator.GetBindingExpression(VisibilityProperty);
                    // The binding is saved in Tag only once. Setting Visibility locally below
                    // replaces the binding, and it is restored from Tag when the separator is
                    // shown again.
                    if (bindingExpression != null && separator.Tag == null)
                    {
                        var binding = bindingExpression.ParentBinding;
                        separator.Tag = binding;
                    }

                    if (hasPreviousSeparator || hasNextSeparator)
                    {
                        separator.Visibility = Visibility.Collapsed;
                    }
                    else if (separator.Tag is Binding)
                    {
                        separator.SetBinding(VisibilityProperty, (Binding)separator.Tag);
                    }
                    else
                    {
                        separator.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        private void UpdateOverflowVisibility()
        {
            // Drives the button's Visibility and IsEnabled through the bindings made in
            // SetupOverflowToggleButton.
            this.HasOverflow = this.GetOverflowElements().Sum(x => x.Visibility == Visibility.Visible ? x.DesiredSize.Width : 0) > 0;
        }


        private double GetChildVerticalOffset(FrameworkElement child, double availableHeight)
        {
            if (child == null)
            {
                return 0;
            }

            switch (child.VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    return 0;
                case VerticalAlignment.Center:
                    return (availableHeight - child.DesiredSize.Height) / 2;
                case VerticalAlignment.Bottom:
                    return availableHeight - child.DesiredSize.Height;
                case VerticalAlignment.Stretch:
                    // Stretch writes the child's Height as a local value and places the child at
                    // the top.
                    child.Height = availableHeight;
                    return 0;
                default:
                    // Thrown for any VerticalAlignment value outside the four handled.
                    throw new ArgumentOutOfRangeException();
            }
        }


        private IEnumerable<FrameworkElement> GetInternalElements()
        {
            // Children that are not FrameworkElements are left out of every width sum and of
            // overflow handling.
            return this.InternalChildren.OfType<FrameworkElement>().Where(x => x != null);
        }

        private IEnumerable<FrameworkElement> GetOverflowElements()
        {
            return this.overflowPanel.Children.OfType<FrameworkElement>();
        }

        private void SaveChildrenIndex()
        {
            if (this.overflowElementIndex == null)
            {
                // The first snapshot maps each row child, the popup and button included, to its
                // current position.
                this.overflowElementIndex = this.GetInternalElements().ToDictionary(x => x, x => this.InternalChildren.IndexOf(x));
            }
            else
            {
                // Children not seen before get the current count, so they sort after every known
                // child; entries are never removed. Example: with six entries, the next new child
                // gets 6.
                this.GetInternalElements().Where(x => !this.overflowElementIndex.ContainsKey(x)).ToArray().ForEach(x => this.overflowElementIndex.Add(x, this.overflowElementIndex.Count));
            }
        }


        private void ChangeOverflowPopup(Popup newPopup)
        {
            // A null popup is ignored, leaving the current popup and panel in place.
            if (newPopup != null)
            {
                var newOverflowPanel = this.CreateOverflowPanel();
                if (this.overflowPopup != null)
                {
                    // The old popup leaves the panel and its handler is detached. Overflowed
                    // children move to the new panel so none are lost.
                    this.Children.Remove(this.overflowPopup);
                    this.overflowPopup.Initialized -= this.OnPopupInitialized;
                    this.GetOverflowElements().ToArray().ForEach(x =>
                    {
                        this.overflowPanel.Children.Remove(x);
                        newOverflowPanel.Children.Add(x);
                    });
                }

                this.overflowPanel = newOverflowPanel;
                this.overflowPopup = newPopup;
                this.overflowPopup.Initialized += this.OnPopupInitialized;
                this.Children.Add(this.overflowPopup);
            }
        }

        private void OnPopupInitialized(object sender, EventArgs e)
        {
            var popup = (Popup)sender;
            // If the popup's child contains a ContentPresenter, the overflow panel becomes its
            // content and the content around it is kept; otherwise the panel replaces the popup's
            // child.
            var presenter = this.FindVisualChild<ContentPresenter>(popup.Child);
            if (presenter == null)
            {
                this.overflowPopup.Child = this.overflowPanel;
            }
            else
            {
                presenter.Content = this.overflowPanel;
            }
        }

        private Panel CreateOverflowPanel()
        {
            return new WrapPanel
            {
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        private T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj != null)
            {
                // Searches depth-first: each child is tested and then searched into before its
                // next sibling. The first match wins, and null comes back when nothing matches or
                // obj is null.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    var child = VisualTreeHelper.GetChild(obj, i);
                    if (child is T)
                    {
                        return (T)child;
                    }

                    var result = this.FindVisualChild<T>(child);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Created once in the constructor; it stays a row child and never moves to overflow.
        /// </summary>
        private readonly ToggleButton toggleButton;

        private Popup overflowPopup;

        /// <summary>
        /// Always replaced together with overflowPopup; holds the children moved out of the row.
        /// </summary>
        private Panel overflowPanel;

        /// <summary>
        /// Null until the first move to overflow. It maps each child to its original position and
        /// only grows.
        /// </summary>
        private Dictionary<FrameworkElement, int> overflowElementIndex;
    }
}
