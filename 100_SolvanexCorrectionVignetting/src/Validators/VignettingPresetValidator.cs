/*
 * Adjusts vignetting settings when an item is loaded or a preset is applied. It reads the
 * vignetting type and the auto flag. If the type is Auto while the flag is off, and the item's
 * single source has HasInstalledCaf false, it switches the type to Manual and zeroes both
 * intensity parameters. Otherwise the settings are left unchanged.
 */
using System.ComponentModel.Composition;

using PelveNex.CorrectionEngine.Settings.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Vignetting.Validators
{
    /// <summary>
    /// The class holds no fields, so the one shared instance carries no per-call state between
    /// validations.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VignettingPresetValidator : ICorrectionSettingsValidator
    {
        #region ICorrectionSettingsValidator Membres

        public ValidatorCompatibility Compatibility
        {
            get
            {
                // The flags are OR-ed together, so the validator runs in any of these three
                // situations.
                return ValidatorCompatibility.WhenLoadingItem | ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenApplyingInitialPreset;
            }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            ICorrectionParameter vignettingTypeParam = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingType);
            ICorrectionParameter vignettingTypeAutoParam = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingTypeAuto);

            // Auto is the fallback when the type has no value; unlike the auto flag below, no
            // default value is consulted.
            VignettingType vignettingType = VignettingType.Auto;

            if (vignettingTypeParam.HasValue)
            {
                vignettingType = (VignettingType)vignettingTypeParam.GetValue();
            }

            // The flag's own value wins, then its default, then false. For example, no value with
            // a default of true keeps the flag true, so nothing changes.
            bool vignettingTypeAuto = false;

            if (vignettingTypeAutoParam.HasValue)
            {
                vignettingTypeAuto = (bool)vignettingTypeAutoParam.GetValue();
            }
            else if (vignettingTypeAutoParam.HasDefaultValue)
            {
                vignettingTypeAuto = (bool)vignettingTypeAutoParam.GetDefaultValue();
            }

            if (!vignettingTypeAuto && vignettingType == VignettingType.Auto)
            {
                IDopItem dopItem = data as IDopItem;
                // Data that is not an IDopItem, or whose source is not an IDopSingleSource, leaves
                // the settings untouched.
                if (dopItem == null) return;
                
                IDopSingleSource dopSingleSource = dopItem.Source as IDopSingleSource;
                if (dopSingleSource == null) return;

                bool hasInstalledCaf = dopSingleSource.HasInstalledCaf;

                if (!hasInstalledCaf)
                {
                    // The type and both intensities are reset together, so Manual starts at zero
                    // intensity instead of keeping earlier values.
                    vignettingTypeParam.SetValue(VignettingType.Manual, true);
                    ICorrectionParameter vignettingIntensityParam = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingIntensity);
                    vignettingIntensityParam.SetValue(0f, true);
                    ICorrectionParameter vignettingMidFieldIntensityParam = correctionsParameters.GetCorrectionParameter<IVignettingCorrection>(c => c.VignettingMidFieldIntensity);
                    vignettingMidFieldIntensityParam.SetValue(0f, true);
                }
            }
        }

        #endregion
    }
}
