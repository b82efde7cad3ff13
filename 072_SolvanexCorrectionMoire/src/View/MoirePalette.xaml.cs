/*
 * Code-behind for the moire palette view; it only loads the XAML-defined content on construction.
 */
using Solvanex.Correction.Moire.ViewModel;
using System.Windows.Controls;

namespace Solvanex.Correction.Moire.View
{
    /// <summary>
    /// Interaction logic for MoirePalette.xaml
    /// </summary>
    internal partial class MoirePalette
    {
        public MoirePalette()
        {
            InitializeComponent();
        }
    }
}
