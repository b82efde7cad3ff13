/*
 * Settings validator that switches the fine-contrast correction off whenever the fine-contrast
 * feature is not activated. It is exported as a shared module and gets the feature through an
 * importing constructor that rejects null. When ValidateSettings runs with the feature inactive,
 * it looks up the stored Active parameter and turns it off. The data argument is not used.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Activation.Interfaces;
using Solvanex.Correction.Contrast.Feature;

namespace Solvanex.Correction.Contrast.Validators
{
    [Export(typeof(ISharedModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FpContrastValidator : ICorrectionSettingsValidator
    {
        private readonly IFpContrastFeature feature;

        [ImportingConstructor]
        public FpContrastValidator(IFpContrastFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }
            this.feature = feature;
        }

        public ValidatorCompatibility Compatibility
        {
            get
            {
                //Validate LandeZa constraints after others validators
                return ValidatorCompatibility.All;
            }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // With the feature activated, the method returns without reading or changing any
            // parameter.
            if (!feature.IsActivated)
            {
                //desactivate FpContrast correction to avoid pixel bad color
                //when new settings are imported
                ICorrectionParameter parameter = correctionsParameters.GetCorrectionParameter<IFpContrastCorrection>(c => c.Active);
                // A parameter that has no value, or whose value is already false, is left
                // untouched, so settings that lack the entry do not gain one.
                if (parameter.HasValue && (bool)parameter.GetValue())
                {
                    parameter.SetValue(false, true);
                }
            }
        }
    }
}
