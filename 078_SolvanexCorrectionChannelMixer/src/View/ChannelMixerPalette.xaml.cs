/*
 * Code-behind for the channel mixer palette, bound to ChannelMixerViewModel; it only loads its
 * XAML components.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.ChannelMixer.ViewModel;

namespace Solvanex.Correction.ChannelMixer.View
{
    partial class ChannelMixerPalette : CorrectionPaletteBase<ChannelMixerViewModel>
    {
        public ChannelMixerPalette()
        {
            InitializeComponent();
        }
    }
}
