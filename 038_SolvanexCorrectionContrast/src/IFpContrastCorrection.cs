/*
 * Declares the settings of a contrast correction: an activation flag and four intensity values,
 * each linked to a settings key by attributes. Active defaults to false and is marked with false
 * as its no-correction value. Every float defaults to 0 and is checked by a range validator
 * bounded at −100 and 100.
 */
using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.Contrast
{
    /// <summary>
    /// FpContrastViewModel reads each float property's metadata through PropertyInfo by its name as
    /// a string, so renaming a property here also means changing those strings.
    /// </summary>
    public interface IFpContrastCorrection : IBaseCorrection
    {
        /// <summary>
        /// Activation flag for Feature
        /// </summary>
        [AppKitCorrectionActivation]
        [AppKitKey("ContrastEnhancementActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Main value of Contrast
        /// </summary>
        [AppKitKey("ContrastEnhancementGlobalIntensity")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), -100.0f, 100.0f)]
        float FineContrast { get; set; }

        /// <summary>
        /// Lowlights intensity value
        /// </summary>
        [AppKitKey("ContrastEnhancementLowlightIntensity")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), -100f, 100f)]
        float Shadows { get; set; }

        /// <summary>
        /// Midtones intensity value
        /// </summary>
        [AppKitKey("ContrastEnhancementMidlightIntensity")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), -100f, 100f)]
        float Midtones { get; set; }

        /// <summary>
        /// Highlights intensity value
        /// </summary>
        [AppKitKey("ContrastEnhancementHighlightIntensity")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), -100f, 100f)]
        float Highlights { get; set; }
    }
}
