/*
 * Code-behind for a XAML user control that has no logic beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PelveNex.UI.UI.Viewing.Display
{
    public partial class InfoCorrection : UserControl
    {
        public InfoCorrection()
        {
            InitializeComponent();
        }
    }
}
