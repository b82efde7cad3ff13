using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Distortion.Validators
{
    /// <summary>
    /// One shared instance serves every validation call, so this class keeps no per-image state.
    /// </summary>
    [MakeTrueSharedModule]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DistortionTypePresetValidator : ICorrectionSettingsValidator, ISharedModule
    {
        #region ICorrectionSettingsValidator properties

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenLoadingItem | ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenApplyingInitialPreset; }
        }

        #endregion

        #region ICorrectionSettingsValidator implementation

        /// <summary>
        /// Sets distortion type to barrel and sets intensity to 0 if no lens profile is installed
        /// </summary>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            ICorrectionParameter distType = correctionsParameters.GetCorrectionParameter<IDistortionCorrection>(c => c.DistortionType);
            ICorrectionParameter distTypeAuto = correctionsParameters.GetCorrectionParameter<IDistortionCorrection>(c => c.DistortionTypeAuto);

            // An unset type counts as Auto, so a parameter with no value still takes the
            // correction path below.
            DistortionType type = DistortionType.Auto;
            if (distType.HasValue)
                type = (DistortionType) distType.GetValue();

            // Falls back to the parameter's default; with neither a value nor a default, the
            // automatic choice is treated as off.
            bool typeAuto = false;
            if (distTypeAuto.HasValue)
                typeAuto = (bool) distTypeAuto.GetValue();
            else if (distTypeAuto.HasDefaultValue)
                typeAuto = (bool) distTypeAuto.GetDefaultValue();

            if (!typeAuto && type == DistortionType.Auto)
            {
                // Distortion type is auto and distortionTypeAuto is false
                IDopItem item = data as IDopItem;
                // Only items whose data is an IDopItem with a single source can be checked;
                // anything else leaves the settings unchanged.
                if (item == null) return;

                IDopSingleSource src = item.Source as IDopSingleSource;
                if (src == null)
                    return;

                // The type is replaced only when no lens profile is installed; with one installed,
                // Auto is left as is.
                if (!src.HasInstalledCaf)
                {
                    // type is auto and no lens profile applies so lense is unknown
                    // set type to barrel and use null intensity (instead of auto)

                    // preset barrel --> intensity min
                    distType.SetValue(DistortionType.Barrel, true);
                    // The strength is set to zero rather than left on auto, since Barrel has no
                    // profile to derive it from.
                    ICorrectionParameter intens = correctionsParameters.GetCorrectionParameter<IDistortionCorrection>(c => c.Intensity);
                    intens.SetValue(0f, true);
                }
            }
        }
        
        #endregion
    }
}
