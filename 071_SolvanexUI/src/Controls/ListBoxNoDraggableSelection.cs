/*
 * A ListBox whose generated item containers skip the base mouse-enter handling and release the
 * list's mouse capture after each left click. Dragging with the button held therefore does not
 * carry the selection across items.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Solvanex.UI.Controls
{
    public class ListBoxNoDraggableSelection : ListBox
    {
        class ListBoxItemNoDraggableSelection : ListBoxItem
        {
            #region ListBoxItem Overrides

            protected override void OnMouseEnter(MouseEventArgs e)
            {
            }

            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                base.OnMouseLeftButtonDown(e);
                ParentSelector.ReleaseMouseCapture();
            }

            #endregion

            Selector ParentSelector => (Selector)ItemsControl.ItemsControlFromItemContainer(this);
        }

        #region ListBox Overrides

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItemNoDraggableSelection();
        }

        /// <summary>
        /// Items that are already ListBoxItems serve as their own containers and keep the base
        /// behavior.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListBoxItem;
        }

        #endregion
    }
}
