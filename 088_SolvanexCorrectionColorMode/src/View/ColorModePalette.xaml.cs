/*
 * Code-behind of the color-mode palette; its constructor only loads the XAML layout.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.ColorMode.ViewModel;

namespace Solvanex.Correction.ColorMode.View
{
    internal partial class ColorModePalette : CorrectionPaletteBase<ColorModeViewModel>
    {
        public ColorModePalette()
        {
            this.InitializeComponent();
        }
    }
}
