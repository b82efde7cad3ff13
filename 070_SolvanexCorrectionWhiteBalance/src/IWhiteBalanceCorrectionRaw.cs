namespace Solvanex.Correction.WhiteBalance
{
    using System.ComponentModel;
    using Common.Analytics;
    using Common.Plugin;
    using PelveNex.CorrectionEngine.Color;
    using PelveNex.CorrectionEngine.Settings;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Converters;
    using PelveNex.CorrectionEngine.Settings.Interfaces;

    /// <summary>
    /// Core RAW white balance correction for LandeZa
    /// </summary>
    public interface IWhiteBalanceCorrectionRaw : IBaseCorrection
    {
        /// <summary>
        /// Gets or sets a value indicating whether the RAW white balance correction is active or not
        /// </summary>
        [AppKitKey("WhiteBalanceRawActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Gets or sets the RAW white balance preset
        /// </summary>
        [AppKitKey("WhiteBalanceRawPreset")]
        [AppKitDefaultValue(WhiteBalanceColorPreset.AsShot)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        WhiteBalanceColorPreset RawPreset { get; set; }

        /// <summary>
        /// Gets or sets the raw temperature in Kelvin, as set by the user
        /// </summary>
        [AppKitKey("WhiteBalanceRawTemperature")]
        [AppKitDefaultValue(5400f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), 2000f, 20000f)]
        float RawTemperature { get; set; }

        /// <summary>
        /// Gets or sets the raw temperature in Kelvin, as computed after conversion of input image
        /// </summary>
        [AppKitKey("WhiteBalanceRawTemperature", AppKitKeyType.OUTPUT_FEEDBACK)]
        float RawTemperatureFeedback { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the raw temperature is deduced automatically from source file and raw color
        /// </summary>
        [AppKitKey("WhiteBalanceRawTemperatureAuto")]
        [AppKitDefaultValue(false)]
        bool RawTemperatureAuto { get; set; }

        /// <summary>
        /// Gets or sets the deprecated raw color tinting correction, as transparent if unset
        /// </summary>
        [AppKitKey("WhiteBalanceRawColor")]
        [TypeConverter(typeof(ColorConverter))]
        PelveNex.Color RawDeprecatedColor { get; set; }

        /// <summary>
        /// Gets or sets the raw color tinting correction, as transparent if unset
        /// </summary>
        [AppKitKey("WhiteBalanceRawInputImageColor")]
        [AppKitColorDefaultValue]
        [TypeConverter(typeof(ColorConverter))]
        PelveNex.Color RawColor { get; set; }

        /// <summary>
        /// Gets or sets the raw tint correction
        /// </summary>
        [AppKitKey("WhiteBalanceRawTint")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), -100f, 100f)]
        float RawTint { get; set; }

        /// <summary>
        /// Gets or sets the raw tint correction, as computed after conversion of input image
        /// </summary>
        [AppKitKey("WhiteBalanceRawTint", AppKitKeyType.OUTPUT_FEEDBACK)]
        float RawTintFeedback { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the raw tint is deduced automatically from source file and raw color
        /// </summary>
        [AppKitKey("WhiteBalanceRawTintAuto")]
        [AppKitDefaultValue(false)]
        bool RawTintAuto { get; set; }
    }
}
