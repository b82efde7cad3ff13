/*
 * Code-behind for the palette's XAML. InitializeComponent loads the markup, and the generic base
 * ties the palette to the lens-softness view model type.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.LensSoftness.ViewModel;

namespace Solvanex.Correction.LensSoftness.View
{
    internal partial class LensSoftnessPalette : CorrectionPaletteBase<LensSoftnessViewModel>
    {
        public LensSoftnessPalette()
        {
            InitializeComponent();
        }
    }
}
