/*
 * Moves keyboard focus into the first item of an ItemsControl once the control is assigned through
 * the attached FocusedItemsControl property. The change handler only queues the work on the
 * control's dispatcher; the queued call looks up the first item's container and focuses the first
 * UIElement that UIHelper.FindChild returns for it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Solvanex.UI.Helpers;

namespace Solvanex.UI.Behaviors
{
    public class FocusBehavior
    {
        public static readonly DependencyProperty FocusedItemsControlProperty =
            DependencyProperty.RegisterAttached("FocusedItemsControl", typeof(ItemsControl),
                typeof(FocusBehavior),
                new UIPropertyMetadata(null, OnFocusedItemsControlChanged));

        public static ItemsControl GetFocusedItemsControl(DependencyObject obj)
        {
            return (ItemsControl)obj.GetValue(FocusedItemsControlProperty);
        }

        public static void SetFocusedItemsControl(DependencyObject obj, ItemsControl value)
        {
            obj.SetValue(FocusedItemsControlProperty, value);
        }

        private static void OnFocusedItemsControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast throws if the property is attached to something other than a
            // FrameworkElement. Clearing the property to null queues nothing and leaves focus
            // where it is.
            var target = (FrameworkElement)d;
            var oldFocusedItemsControl = (ItemsControl)e.OldValue;
            var newFocusedItemsControl = (ItemsControl)e.NewValue;
            if (oldFocusedItemsControl == newFocusedItemsControl)
                return;

            if (newFocusedItemsControl != null)
            {
                ItemsControl itemsControl = GetFocusedItemsControl(target);
                FocusItemsControlAsync(itemsControl);
            }
        }

        private static void FocusItemsControlAsync(ItemsControl itemsControl)
        {
            // SystemIdle is the lowest dispatcher priority, so focusing waits until pending layout
            // and rendering work has run, when item containers are more likely to exist.
            itemsControl.Dispatcher.BeginInvoke(new Action(() => { FocusItemsControl(itemsControl); }), DispatcherPriority.SystemIdle);
        }

        private static void FocusItemsControl(ItemsControl itemsControl)
        {
            // With no items, or when the first item's container is not generated yet and
            // ContainerFromItem returns null, nothing is focused and no retry is queued.
            if (itemsControl.Items.Count > 0)
            {
                DependencyObject dependencyObject = itemsControl.ItemContainerGenerator.ContainerFromItem(itemsControl.Items[0]);
                if (dependencyObject != null)
                {
                    UIElement uiElement = UIHelper.FindChild<UIElement>(dependencyObject, null);
                    uiElement?.Focus();
                }
            }
        }
    }
}
