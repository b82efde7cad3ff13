/*
 * Wraps a UserControl in a pixel-snapped Grid whose Visibility follows IsVisible, and it starts
 * hidden. Collapsed rather than Hidden frees the tab's layout space.
 */
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI
{
    class TabContent
    {
        public TabContent(UserControl control)
        {
            // Must run before IsVisible is set, because the setter writes to Container.
            InitContainer(control);
            IsVisible = false;
        }

        public UIElement Container { get { return _container; } }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                Container.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public UserControl GetControl()
        {
            // Returns the wrapped control, the Grid's only child.
            return _container.Children[0] as UserControl;
        }

        private void InitContainer(UserControl control)
        {
            _container = new Grid();
            _container.SnapsToDevicePixels = true;
            _container.Children.Add(control);
        }

        private bool _isVisible;
        private Grid _container;
    }
}
