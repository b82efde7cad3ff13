using System.Windows.Controls;

namespace Solvanex.Correction.Common.View
{
    /// <summary>
    /// Interaction logic for PaletteContainer.xaml
    /// </summary>
    public partial class PaletteContainer : UserControl
    {
        /// <summary>
        /// Loads the XAML layout and its border.
        /// </summary>
        public PaletteContainer()
        {
            InitializeComponent();
        }
    }
}
