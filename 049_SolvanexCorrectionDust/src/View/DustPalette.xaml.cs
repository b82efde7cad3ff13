using Solvanex.Correction.Common.View;
using Solvanex.Correction.Dust.ViewModel;

namespace Solvanex.Correction.Dust.View
{
    /// <summary>
    /// The dust palette: its behaviour lives in DustViewModel, which the base type is closed over.
    /// </summary>
    internal partial class DustPalette : CorrectionPaletteBase<DustViewModel>
    {
        public DustPalette()
        {
            InitializeComponent();
        }
    }
}
