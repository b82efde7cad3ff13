using Solvanex.Correction.Common.View;
using Solvanex.Correction.Contrast.ViewModel;

namespace Solvanex.Correction.Contrast.View
{
    /// <summary>
    /// The contrast palette of ContrastCorrectionPlugin (written for it, like the other parts'
    /// palettes), bound to ContrastViewModel.
    /// </summary>
    internal partial class ContrastPalette : CorrectionPaletteBase<ContrastViewModel>
    {
        public ContrastPalette()
        {
            InitializeComponent();
        }
    }
}
