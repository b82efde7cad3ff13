/*
 * Toolbar panel that stacks elements in m_stackpanel, giving each added element the ZoomOnOver
 * style and clearing its style again when it is removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Interaction logic for HeaderToolbarPanel.xaml
    /// </summary>
    public partial class HeaderToolbarPanel : UserControl
    {
        public HeaderToolbarPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null elements and elements not in the panel are ignored, so removing the same element
        /// twice does nothing.
        /// </summary>
        public void RemoveItem(UIElement i_elt)
        {
            if (i_elt is null)
                return;
            if (!m_stackpanel.Children.Contains(i_elt))
                return;
            m_stackpanel.Children.Remove(i_elt);
            i_elt.ClearValue(FrameworkElement.StyleProperty);
        }

        public void AddItem(UIElement i_elt)
        {
            // FindResource throws when the key is missing, and an element's own style is replaced
            // by this one.
            var zoomOnOverStyle = (Style)FindResource("ZoomOnOver");
            if (zoomOnOverStyle is not null)
                i_elt.SetValue(FrameworkElement.StyleProperty, zoomOnOverStyle);
            m_stackpanel.Children.Add(i_elt);
        }
    }
}
