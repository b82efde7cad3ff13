/*
 * Code-behind for the visual presets control; the constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    /// <summary>
    /// Interaction logic for VisualPresetsControl.xaml
    /// </summary>
    public partial class VisualPresetsControl : UserControl
    {
        public VisualPresetsControl()
        {
            InitializeComponent();
        }
    }
}
