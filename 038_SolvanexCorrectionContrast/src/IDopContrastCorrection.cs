using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.Contrast
{
    /// <summary>
    /// Settings for the basic contrast group, each mapped to a stored key, with defaults and
    /// allowed ranges taken from the attributes.
    /// </summary>
    public interface ISolvanexContrastCorrection : IBaseCorrection
    {
        /// <summary>
        /// Activation flag for Feature
        /// </summary>
        [AppKitCorrectionActivation]
        [AppKitKey("ContrastControlGroupActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Main value of Contrast
        /// </summary>
        [AppKitKey("ColorModeContrast")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100.0f, 100.0f)]
        float Contrast { get; set; }
        
        /// <summary>
        /// Micro Contrast main value
        /// </summary>
        [AppKitKey("LightingV2LocalContrastAmount")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float MicroContrast { get; set; }

        /// <summary>
        /// Feedback value of the Micro contrast main value (to know which step the is used)
        /// </summary>
        [AppKitKey("LightingV2LocalContrastAmount", AppKitKeyType.Feedback)]
        float MicroContrastFeedback { get; set; }

        /// <summary>
        /// Automatic mode activation, true if in automatic mode
        /// </summary>
        [AppKitKey("MicroContrastAuto")]
        [AppKitDefaultValue(true)]
        bool MicroContrastAuto { get; set; }
    }
}
