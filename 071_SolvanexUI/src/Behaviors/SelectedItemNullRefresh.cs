/*
 * After every selection change on the ComboBox, this pushes the bound source's SelectedItem back
 * into the control, so the combo shows what the source holds even when that differs from the item
 * just picked.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Solvanex.UI.Behaviors
{
    public class SelectedItemNullRefresh : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SelectionChanged += this.SelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SelectionChanged -= this.SelectionChanged;
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A ComboBox without a SelectedItem binding is left alone.
            if (this.AssociatedObject.GetBindingExpression(Selector.SelectedItemProperty) != null)
            {
                this.AssociatedObject.GetBindingExpression(Selector.SelectedItemProperty).UpdateTarget();
            }
        }
    }
}
