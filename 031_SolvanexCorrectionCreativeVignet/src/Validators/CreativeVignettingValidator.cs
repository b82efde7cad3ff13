/*
 * Adjusts vignetting settings to the feature's state when a preset is applied or an item is
 * previewed or batch processed. If the feature is not activated, an enabled vignette is switched
 * off. If the tool cannot be activated, Center is reset to its default. The two checks run
 * independently, so both can apply in one call.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.CreativeVignetting.Feature;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.CreativeVignetting.Validators
{    
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CreativeVignettingValidator : ICorrectionSettingsValidator
    {
        private readonly ICreativeVignettingFeature feature;


        [ImportingConstructor]
        public CreativeVignettingValidator(ICreativeVignettingFeature feature)
        {
            if (feature == null) throw new ArgumentNullException("feature");
            this.feature = feature;
        }


        public ValidatorCompatibility Compatibility
        {
            // The flags are combined, so the validator runs in each of the three situations.
            get { return ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            if (!feature.IsActivated)
            {
                var param = correctionsParameters.GetCorrectionParameter<ICreativeVignettingCorrection>(c => c.Active);
                // Writes only when a value exists and is true, leaving false or absent values
                // untouched.
                if (param.HasValue && (bool)param.GetValue())
                {
                    param.SetValue(false);
                }
            }

            if (!feature.IsToolActivable)
            {
                var param = correctionsParameters.GetCorrectionParameter<ICreativeVignettingCorrection>(c => c.Center);
                // An absent Center is left as it is, and a present one is replaced by its default.
                if (param.HasValue)
                {
                    param.SetValue(param.GetDefaultValue());
                }
            }
        }
    }
}
