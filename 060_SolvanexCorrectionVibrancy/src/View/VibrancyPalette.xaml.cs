/*
 * Palette control for the Vibrancy correction, typed to VibrancyViewModel; its layout comes from
 * the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Solvanex.Correction.Vibrancy.ViewModel;
using Solvanex.Correction.Common.View;


namespace Solvanex.Correction.Vibrancy.View
{
    /// <summary>
    /// Palette for Vibrancy
    /// </summary>
    internal partial class VibrancyPalette : CorrectionPaletteBase<VibrancyViewModel>
    {
        public VibrancyPalette()
        {
            // Loads the XAML markup; without this call the palette shows no controls.
            InitializeComponent();
        }
    }
}
