/*
 * Code-behind for the vignetting palette view; its constructor only loads the XAML layout, and the
 * generic palette base supplies the view-model typing.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Vignetting.ViewModel;
using System.Windows.Controls;

namespace Solvanex.Correction.Vignetting.View
{
    /// <summary>
    /// Logique d'interaction pour VignettingPalette.xaml
    /// </summary>
    internal partial class VignettingPalette : CorrectionPaletteBase<VignettingViewModel>
    {
        public VignettingPalette()
        {
            InitializeComponent();
        }
    }
}
