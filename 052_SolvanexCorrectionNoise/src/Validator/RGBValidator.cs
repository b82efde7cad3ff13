/*
 * Adjusts the noise parameters of non-raw images when a preset is applied. It only acts when data
 * is an IDopItem whose Source is a single source; anything else passes through untouched. For
 * every non-raw image, automatic dead-pixel handling is switched off and the dead-pixel intensity
 * is reset to its default. If the image also counts as uncalibrated, each automatic chrominance,
 * luminance and luminance-contrast setting is switched off. The matching manual strength is then
 * set to 0. A manual value whose automatic flag was already off keeps its value.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Validator
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    internal class RGBValidator : ICorrectionSettingsValidator, ISharedModule
    {
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenApplyingPreset; }
        }

        public void ValidateSettings (ICorrectionsParameters correctionsParameters, object data)
        {
            var item = data as IDopItem;
            if (item != null)
            {
                // Multi-source items fail this cast and are skipped entirely.
                var dopItem = item.Source as IDopSingleSource;
                if (dopItem != null)
                {
                    // Inside the isNotRaw branch below, the calibration test comes down to not
                    // body-calibrated, or created by LandeZa.
                    var isNotRaw = !dopItem.Metadata.IsRaw;
                    // An image flagged IsCreatedByLandeZa counts as uncalibrated whatever its
                    // body calibration.
                    var isUncalibrated = (!dopItem.Metadata.IsBodyCalibrated && isNotRaw) || dopItem.Metadata.IsCreatedByLandeZa;
                    // Raw images are left unchanged by this validator; their chrominance cap is
                    // handled by RawValidator.
                    if (isNotRaw)
                    {
                        if (isUncalibrated)
                        {
                            // Each of the three blocks only acts when its auto flag has a value
                            // and is true; turning auto off and zeroing the strength together
                            // keeps the setting from falling back to an inherited manual value.
                            var autoChrominance = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.ChrominanceAuto);
                            if (autoChrominance.HasValue && (bool)autoChrominance.GetValue ())
                            {
                                autoChrominance.SetValue (false);
                                var chrominance = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.Chrominance);
                                if (chrominance.HasValue)
                                {
                                    chrominance.SetValue (0.0f);
                                }
                            }
                            var autoLuminance = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.LuminanceAuto);
                            if (autoLuminance.HasValue && (bool)autoLuminance.GetValue ())
                            {
                                autoLuminance.SetValue (false);
                                var luminance = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.Luminance);
                                if (luminance.HasValue)
                                {
                                    luminance.SetValue (0.0f);
                                }
                            }
                            var autoLuminanceContrast = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.LuminanceContrastAuto);
                            if (autoLuminanceContrast.HasValue && (bool)autoLuminanceContrast.GetValue ())
                            {
                                autoLuminanceContrast.SetValue (false);
                                var luminanceContrast = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.LuminanceContrast);
                                if (luminanceContrast.HasValue)
                                {
                                    luminanceContrast.SetValue (0.0f);
                                }
                            }
                        }
                        // Dead-pixel settings are reset for every non-raw single-source image,
                        // calibrated or not; auto is forced to false even if it was already false.
                        var deadPixelsAuto = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.DeadPixelAuto);
                        if (deadPixelsAuto.HasValue)
                        {
                            deadPixelsAuto.SetValue (false);
                        }
                        var deadPixelsIntensity = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.DeadPixelIntensity);
                        if (deadPixelsIntensity.HasValue)
                        {
                            // Resets to the parameter's own default rather than a fixed number.
                            deadPixelsIntensity.SetValue (deadPixelsIntensity.GetDefaultValue ());
                        }
                    }
                }
            }
        }
    }
}
