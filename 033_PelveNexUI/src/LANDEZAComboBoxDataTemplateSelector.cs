/*
 * Chooses item templates for a combo box: the constructor fetches the
 * LANDEZAComboBoxItemV6Template resource through the given element, and SelectTemplate returns it
 * for IDXOComboBoxItem items and otherwise defers to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelveNex.UI
{
    public class LANDEZAComboBoxDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate m_template;

        public LANDEZAComboBoxDataTemplateSelector(FrameworkElement i_elt)
        {
            m_template = (DataTemplate)i_elt.FindResource("LANDEZAComboBoxItemV6Template");
        }

        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (m_template != null && item as IDXOComboBoxItem != null)
                return m_template;
            return base.SelectTemplate(item, container);
        }
    }
}
