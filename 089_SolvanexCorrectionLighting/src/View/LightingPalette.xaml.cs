using System.Windows.Controls;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Lighting.ViewModel;

namespace Solvanex.Correction.Lighting.View
{
    internal partial class LightingPalette : CorrectionPaletteBase<LightingPaletteViewModel>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="LightingPalette"/>.
        /// </summary>
        public LightingPalette()
        {
            // Loads the XAML, which binds the palette to the view model's lighting properties and
            // its three version sub-models.
            this.InitializeComponent();
        }
    }
}
