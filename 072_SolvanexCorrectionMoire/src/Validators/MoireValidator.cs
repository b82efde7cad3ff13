/*
 * Forces the moire correction off while the moire feature is not activated. The check runs when an
 * item is loaded and when a preset or the initial preset is applied. When the feature is
 * activated, the settings pass through unchanged.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using System.ComponentModel.Composition;
using Solvanex.Correction.Moire.Feature;
using System;

namespace Solvanex.Correction.Moire.Validators
{
    [Shared]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoireValidator : ICorrectionSettingsValidator
    {
        private readonly IMoireFeature feature;

        [ImportingConstructor]
        public MoireValidator(IMoireFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            this.feature = feature;
        }

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenApplyingInitialPreset | ValidatorCompatibility.WhenLoadingItem; }
        }

        public void ValidateSettings(PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionsParameters correctionsParameters, object data)
        {
            if (!feature.IsActivated)
            {
                var moireParameter = correctionsParameters.GetCorrectionParameter<IMoireCorrection>(c => c.Active);
                // The && stops before GetValue when no value is stored, and only a stored true is
                // rewritten, so an absent or false setting stays as it is.
                if (moireParameter.HasValue && (bool)moireParameter.GetValue())
                {
                    moireParameter.SetValue(false);
                }
            }
        }
    }
}
