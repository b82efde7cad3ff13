/*
 * Normalises vignetting settings before a preset is applied or an item is preview- or
 * batch-processed. It acts only when automatic typing is requested or the type is Auto, and then
 * looks at the item's single source. With automatic typing, a source with CAF installed gets Auto
 * with fixed intensity and clipping, and any other source gets Manual with zeroed intensities. An
 * explicit Auto type is downgraded to Manual only when the source lacks CAF. Data that is not an
 * item with a single source leaves the settings untouched.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Vignetting.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VignettingProcessValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var correctionType = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingType);
            var correctionTypeAuto = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingTypeAuto);

            // Uses the stored value first, then the default, and false when neither exists.
            bool isTypeAuto = false;
            if (correctionTypeAuto.HasValue) isTypeAuto = (bool)correctionTypeAuto.GetValue();
            else if (correctionTypeAuto.HasDefaultValue) isTypeAuto = (bool)correctionTypeAuto.GetDefaultValue();


            // A missing type counts as Auto, so unset settings still reach the source check. For
            // example, with no type, no auto-flag value but a default of true, and a source
            // without CAF, the result is Manual with intensity and mid-field at 0.
            var type = VignettingType.Auto;
            if(correctionType.HasValue) type = (VignettingType)correctionType.GetValue();

            if (isTypeAuto || type == VignettingType.Auto)
            {
                var item = data as IDopItem;
                if (item == null)
                {
                    return;
                }

                var singleSource = item.Source as IDopSingleSource;
                if (singleSource == null)
                {
                    return;
                }

                var ssHasCAF = singleSource.HasInstalledCaf;
                var correctionIntensity = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingIntensity);
                var correctionMidFieldIntensity = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingMidFieldIntensity);
                var correctionClipping = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingClipping);

                if (isTypeAuto)
                {
                    if (ssHasCAF)
                    {
                        // Mid-field intensity is left as it is on this branch.
                        correctionType.SetValue(VignettingType.Auto, true);
                        correctionIntensity.SetValue(100.0f, true);
                        correctionClipping.SetValue(50.0f, true);

                    }
                    else
                    {
                        correctionType.SetValue(VignettingType.Manual, true);
                        correctionIntensity.SetValue(0.0f, true);
                        correctionMidFieldIntensity.SetValue(0.0f, true);
                    }
                }
                else
                {
                    // An explicit Auto type is kept on sources with CAF; only the CAF-less case is
                    // switched to Manual.
                    if (!ssHasCAF)
                    {
                        correctionType.SetValue(VignettingType.Manual, true);
                        correctionIntensity.SetValue(0.0f, true);
                        correctionMidFieldIntensity.SetValue(0.0f, true);
                    }
                }
            }
        }
    }
}
