/*
 * Shows the help text for the raw noise palette, choosing the multi-frame text or the plain RAW
 * text from the palette's IsSuperRawImage. The choice is made only when the view model is
 * attached.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Noise.Properties;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.ViewModel
{
    internal class RawNoiseHelpViewModel : DynamicHelpViewModel<NoisePaletteViewModel>
    {
        public override void OnAttached ()
        {
            this.UpdateHelpContent ();
        }

        public override void OnDetached ()
        {
        }

        private void UpdateHelpContent ()
        {
            // Evaluated once per attach, so a later change to IsSuperRawImage is not picked up
            // until the view model is attached again.
            this.HelpContent = this.PaletteViewModel.IsSuperRawImage ? Resources.NoiseHelpSuperRAW : Resources.NoiseHelpRAW;
        }
    }
}
