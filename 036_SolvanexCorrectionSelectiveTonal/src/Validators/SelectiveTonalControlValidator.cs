/*
 * Runs while preview and batch items are processed. When the selective tonal correction is
 * switched on and the lighting correction is off or unset, it forces the lighting mode to
 * SlightV3.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Lighting;

namespace Solvanex.Correction.SelectiveTonalControl.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SelectiveTonalControlValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            ICorrectionParameter SelectiveToneCoreParameter = correctionsParameters.GetCorrectionParameter((ISelectiveTonalControlCorrection c) => c.Active);
            ICorrectionParameter lightingCoreParameter = correctionsParameters.GetCorrectionParameter((ILightingCorrection c) => c.Active);
            // A parameter without a value counts as off, so nothing changes unless Active was
            // explicitly true.
            if (SelectiveToneCoreParameter.HasValue && (bool)SelectiveToneCoreParameter.GetValue())
            {
                if (!lightingCoreParameter.HasValue || (bool)lightingCoreParameter.GetValue() == false)
                {
                    // Only LightingMode is written; the lighting Active value is left as it was.
                    correctionsParameters.GetCorrectionParameter((ILightingCorrection lc) =>lc.LightingMode).SetValue(LightingMode.SlightV3, true);
                }
            }
        }
    }
}
