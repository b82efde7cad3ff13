/*
 * Code-behind for the horizon palette, typed to HorizonViewModel through its generic base;
 * InitializeComponent loads the XAML layout.
 */
using System.Windows;

using Solvanex.Correction.Common.View;

using Solvanex.Correction.Horizon.ViewModel;

namespace Solvanex.Correction.Horizon.View
{
    internal partial class HorizonPalette : CorrectionPaletteBase<HorizonViewModel>
    {
        public HorizonPalette()
        {
            InitializeComponent();
        }
    }
}
