/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.RollMode
{
    /// <summary>
    /// Logique d'interaction pour RollModeControl.xaml
    /// </summary>
    public partial class RollModeControl : UserControl
    {

        public RollModeControl()
        {
            InitializeComponent();
            
        }
    }
}
