using System.Windows.Controls;

namespace Solvanex.Correction.Common.View
{
    /// <summary>
    /// Interaction logic for HelpControl.xaml
    /// </summary>
    public partial class HelpControl : UserControl
    {
        /// <summary>
        /// Loads the XAML layout of the help control.
        /// </summary>
        public HelpControl()
        {
            InitializeComponent();
        }
    }
}
