/*
 * Code-behind for the noise palette, which takes its behavior from CorrectionPaletteBase typed to
 * the noise view model.
 */
namespace Solvanex.Correction.Noise.View
{
    using Solvanex.Correction.Common.Controls;
    using Solvanex.Correction.Common.View;
    using Solvanex.Correction.Noise.ViewModel;

    internal partial class NoisePalette : CorrectionPaletteBase<NoisePaletteViewModel>
    {
        #region constructor

        public NoisePalette()
        {
            // Loads the XAML markup.
            this.InitializeComponent();
        }

        #endregion
    }
}
