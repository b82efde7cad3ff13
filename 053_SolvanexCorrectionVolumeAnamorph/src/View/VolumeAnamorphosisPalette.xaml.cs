/*
 * Code-behind for the volume anamorphosis palette, typed by its base on
 * VolumeAnamorphosisPaletteViewModel; the constructor only loads the XAML markup.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.VolumeAnamorphosis.ViewModel;

namespace Solvanex.Correction.VolumeAnamorphosis.View
{
    /// <summary>
    /// Interaction logic for VolumeAnamorphosisPalette.xaml
    /// </summary>
    internal partial class VolumeAnamorphosisPalette : CorrectionPaletteBase<VolumeAnamorphosisPaletteViewModel>
    {
        public VolumeAnamorphosisPalette()
        {
            InitializeComponent();
        }
    }
}
