/*
 * Before a preset is applied, or an item is processed for preview or batch, this checks an
 * automatic distortion setting against the item's source. When the source has an installed caf,
 * the Auto type is kept. Otherwise type and intensity fall back to Barrel at zero. Changes are
 * written in place through the correction parameters, and nothing is returned.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Distortion.Validators
{
    /// <summary>
    /// Distortion type processing validator
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DistortionTypeProcessingValidator : ICorrectionSettingsValidator
    {
        #region ICorrectionSettingsValidator implementation

        /// <summary>
        /// Gets validator compatiblity.
        /// </summary>
        public ValidatorCompatibility Compatibility
        {
            get
            {
                // The flags are combined, so this validator runs in each of the three situations.
                return ValidatorCompatibility.WhenApplyingPreset |
                       ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem;
            }
        }

        /// <summary>
        /// Modifies the specified parameters.
        /// If auto, then set Auto distortion with caf
        /// </summary>
        /// <param name="correctionsParameters">The corrections parameters.</param>
        /// <param name="data">The data.</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            ICorrectionParameter distortionTypeCorrectionParameter = correctionsParameters.GetCorrectionParameter<IDistortionCorrection>(c => c.DistortionType);
            ICorrectionParameter distortionTypeAutoCorrectionParameter = correctionsParameters.GetCorrectionParameter<IDistortionCorrection>(c => c.DistortionTypeAuto);
            // The auto flag comes from the stored value first, then from the default, and stays
            // false when the parameter has neither.
            var distortionTypeAuto = false;

            if (distortionTypeAutoCorrectionParameter.HasValue)
            {
                distortionTypeAuto = (bool)distortionTypeAutoCorrectionParameter.GetValue();
            }
            else if (distortionTypeAutoCorrectionParameter.HasDefaultValue)
            {
                distortionTypeAuto = (bool)distortionTypeAutoCorrectionParameter.GetDefaultValue();
            }
            // With no stored value the type counts as Auto, and unlike the flag no default is
            // consulted. Example: an empty parameter set with the flag false still enters the
            // block below, because the type is Auto.
            var distortionType = DistortionType.Auto;

            if (distortionTypeCorrectionParameter.HasValue)
            {
                distortionType = (DistortionType)distortionTypeCorrectionParameter.GetValue();
            }

            if (distortionTypeAuto || (distortionType == DistortionType.Auto))
            {
                // Only an item with a single source can be resolved; any other data, null
                // included, leaves the settings unchanged.
                var item = data as IDopItem;
                if (item == null)
                {
                    return;
                }

                var source = item.Source as IDopSingleSource;
                if (source == null)
                {
                    return;
                }

                bool isCaf = source.HasInstalledCaf;
                ICorrectionParameter distortionIntensityCorrectionParameter = correctionsParameters.GetCorrectionParameter<IDistortionCorrection>(c => c.Intensity);

                // An explicit auto flag always rewrites both type and intensity: Auto at 1 with a
                // caf, Barrel at 0 without one.
                if (distortionTypeAuto)
                {
                    distortionTypeCorrectionParameter.SetValue(isCaf ? DistortionType.Auto : DistortionType.Barrel, true);
                    distortionIntensityCorrectionParameter.SetValue(isCaf ? 1f : 0f, true);
                }
                else
                {
                    // Type Auto without the flag is left as it is, intensity included, when a caf
                    // is present; only the case with no caf is changed to Barrel at 0.
                    if (!isCaf)
                    {
                        distortionTypeCorrectionParameter.SetValue(DistortionType.Barrel, true);
                        distortionIntensityCorrectionParameter.SetValue(0f, true);
                    }
                }
            }
        }
        #endregion
    }
}
