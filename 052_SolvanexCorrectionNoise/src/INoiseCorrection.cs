using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using Solvanex.Correction.Common.Analytics;
using System.ComponentModel;

namespace Solvanex.Correction.Noise
{
    /// <summary>
    ///     <para>
    ///         Represents the noise reduction correction.
    ///     </para>
    ///     <para>
    ///         <i>
    ///             Recommended implementing class name: <see cref="LandeZaCorrectionEngine.Noise.Settings.NoiseSettings" />.
    ///         </i>
    ///     </para>
    /// </summary>
    /// <seealso cref="PelveNex.CorrectionEngine.Settings.SolvanexCorrectionSettingsBase" />
    /// <since>8.2.0</since>
    public interface INoiseCorrection : IBaseCorrection
    {
        /// <summary>
        /// Gets/sets if the correction is active.
        /// </summary>
        /// <since>8.2.0</since>
        [AppKitKey("NoiseActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Gets/sets the chrominance denoise intensity.
        /// </summary>
        /// <c> Valid range 0 to 200.</c>
        /// <since>8.2.0</since>
        [AppKitKey("NoiseChrominance")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f,
            200f)]
        float Chrominance { get; set; }

        /// <summary>
        /// Shares the NoiseChrominance key with Chrominance but as the output key, holding the
        /// value computed when ChrominanceAuto is on.
        /// </summary>
        [AppKitKey("NoiseChrominance", AppKitKeyType.Output)]
        float ChrominanceAutoOutput { get; set; }

        /// <summary>
        /// Gets/sets the chrominance denoise intensity mode (auto-manual).
        /// </summary>
        /// <since>8.2.0</since>
        [AppKitKey("NoiseChrominanceAuto")]
        [AppKitDefaultValue(true)]
        bool ChrominanceAuto { get; set; }

        /// <summary>
        /// Gets/sets the luminance denoise intensity
        /// </summary>
        /// <c> Valid range 0 to 100.</c>
        /// <since>8.2.0</since>
        [AppKitKey("NoiseLuminance")]
        [AppKitDefaultValue(40f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f,
            100f)]
        float Luminance { get; set; }

        /// <summary>
        /// Output side of the NoiseLuminance key; carries the computed luminance when LuminanceAuto
        /// is true, while Luminance keeps the manual value.
        /// </summary>
        [AppKitKey("NoiseLuminance", AppKitKeyType.Output)]
        float LuminanceAutoOutput { get; set; }

        /// <summary>
        /// Gets/sets the luminance denoise intensity mode (auto-manual).
        /// </summary>
        /// <since>8.2.0</since>
        [AppKitKey("NoiseLuminanceAuto")]
        [AppKitDefaultValue(true)]
        bool LuminanceAuto { get; set; }

        /// <summary>
        /// Gets/sets the luminance grain intensity.
        /// </summary>
        /// <c> Valid range 0 to 100.</c>
        /// <since>8.2.0</since>
        [AppKitKey("NoiseLuminanceContrast")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f,
            100f)]
        float LuminanceContrast { get; set; }

        /// <summary>
        /// Output side of the NoiseLuminanceContrast key, filled with the computed grain value when
        /// LuminanceContrastAuto is true.
        /// </summary>
        [AppKitKey("NoiseLuminanceContrast", AppKitKeyType.Output)]
        float LuminanceContrastAutoOutput { get; set; }

        /// <summary>
        /// Gets/sets the luminance grain intensity mode (auto-manual).
        /// </summary>
        /// <since>8.2.0</since>
        [AppKitKey("NoiseLuminanceContrastAuto")]
        [AppKitDefaultValue(true)]
        bool LuminanceContrastAuto { get; set; }

        /// <since>8.2.0</since>
        [AppKitKey("NoiseDeadPixelAuto")]
        [AppKitDefaultValue(true)]
        bool DeadPixelAuto { get; set; }

        /// <since>8.0.0</since>
        [AppKitKey("NoiseDeadPixelIntensity")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f,
            100f)]
        float DeadPixelIntensity { get; set; }

        /// <summary>
        /// Output side of the NoiseDeadPixelIntensity key, paired with DeadPixelAuto;
        /// DeadPixelIntensity itself stays within 0 to 100.
        /// </summary>
        [AppKitKey("NoiseDeadPixelIntensity", AppKitKeyType.Output)]
        float DeadPixelIntensityOutput { get; set; }

        /// <since>8.2.0</since>
        [AppKitKey("NoiseRemovalMethod")]
        [AppKitDefaultValue(NoiseRemovalMethod.High)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        NoiseRemovalMethod NoiseRemovalMethod { get; set; }

        /// <summary>
        /// Gets/sets if the noise reduction is previewed at low scales (the raw preview flag that
        /// NoiseCorrectionValidator copies from the user's preference).
        /// </summary>
        [AppKitKey("NoisePreviewRawEnable")]
        [AppKitDefaultValue(false)]
        bool NoisePreviewRawEnable { get; set; }
    }
}
