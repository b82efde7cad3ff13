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
    /// Core RGB white balance correction for LandeZa
    /// </summary>
    public interface IWhiteBalanceCorrectionRgb : IBaseCorrection
    {
        /// <summary>
        /// Gets or sets a value indicating whether the RGB white balance correction is active or not
        /// </summary>
        [AppKitKey("WhiteBalanceRGBActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Gets or sets the RGB temperature in Kelvin
        /// </summary>
        [AppKitKey("WhiteBalanceRGBTemperature")]
        [AppKitDefaultValue(5200f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), 2000f, 10000f)]
        float RgbTemperature { get; set; }

        /// <summary>
        /// Gets or sets the RGB color tinting correction, as transparent if unset
        /// </summary>
        [AppKitKey("WhiteBalanceRGBColor")]
        [AppKitColorDefaultValue]
        [TypeConverter(typeof(ColorConverter))]
        PelveNex.Color RgbColor { get; set; }
    }
}
