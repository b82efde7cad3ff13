/*
 * When a preset is applied, forces the channel mixer off if its feature is not unlocked. This
 * stops a preset from switching on a correction the user cannot access.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using Solvanex.Correction.ChannelMixer.Feature;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.ChannelMixer.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ChannelMixerValidator : ICorrectionSettingsValidator
    {
        private readonly IChannelMixerFeature feature;

        [ImportingConstructor]
        public ChannelMixerValidator(IChannelMixerFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("feature");

            this.feature = feature;
        }

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenApplyingPreset; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // Nothing is changed while the feature is unlocked.
            if (!feature.IsActivated)
            {
                ICorrectionParameter active = correctionsParameters.GetCorrectionParameter<IChannelMixerCorrection>(c => c.Active);
                // HasValue guards against presets that leave the parameter unset; only an explicit
                // true is overwritten with false.
                if (active.HasValue && (bool)active.GetValue())
                {
                    active.SetValue(false, true);
                }
            }
        }
    }
}
