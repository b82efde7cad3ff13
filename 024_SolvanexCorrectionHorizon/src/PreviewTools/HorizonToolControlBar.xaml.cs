/*
 * Code-behind for the horizon control bar; InitializeComponent loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Horizon.PreviewTools
{
    public partial class HorizonToolControlBar : UserControl
    {
        public HorizonToolControlBar()
        {
            InitializeComponent();
        }
    }
}
