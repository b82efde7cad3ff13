/*
 * Palette view for HSLViewModel; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;
using Solvanex.Correction.Common;
using Solvanex.Correction.Common.View;

namespace Solvanex.Correction.HSL.View
{
    internal partial class HSLPalette : CorrectionPaletteBase<HSL.ViewModel.HSLViewModel>
    {
        public HSLPalette()
        {
            InitializeComponent();
        }
    }
}
