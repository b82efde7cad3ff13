/*
 * Declares how the filter settings are stored: their AppKit keys, default values, converters and
 * allowed range.
 */
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Validators;
using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.Filter
{
    public interface IFilterCorrection : IBaseCorrection
    {
        /// <summary>
        /// Both the default and the no-correction value are false, so the filter is off until it is
        /// switched on. The new modifier hides IBaseCorrection's Active.
        /// </summary>
        [AppKitKey("ColorFilterActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        new bool Active { get; set; }

        [AppKitKey("ColorModeFilter")]
        [AppKitDefaultValue(ColorModeFilter.CoolTone)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        ColorModeFilter Filter { get; set; }

        /// <summary>
        /// Defaults to 100 and is limited to 0 through 200. FilterViewModel reads this validator to
        /// set its Min and Max intensity.
        /// </summary>
        [AppKitKey("ColorModeFilterIntensity")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200f)]
        float FilterIntensity { get; set; }
    }
}
