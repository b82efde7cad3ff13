/*
 * Defines the settings contract for the lens-softness correction. Attributes on each interface
 * property map it to a stored key, a default value and, for the floats, an allowed range. The
 * MEF-shared class only holds the five values.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.Extensibility;
using PostSharp.Patterns.Diagnostics;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.LensSoftness
{
    /// <summary>
    /// Exported as a single shared part. The class has no logic, so keys, defaults and ranges come
    /// only from the interface attributes.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Log]
    internal class LensSoftnessCorrection : ILensSoftnessCorrection, ICorrectionDescriptor<ILensSoftnessCorrection>, ISharedModule
    {
        public bool Active { get; set; }

        public bool ActiveAuto { get; set; }

        public float Intensity { get; set; }

        public float Details { get; set; }

        public float SmoothTransitions { get; set; }
    }

    public interface ILensSoftnessCorrection : IBaseCorrection
    {
        /// <summary>
        /// This is the property marked as switching the correction on, for both settings and
        /// analytics. Its no-correction value is false, so storing false leaves the correction off.
        /// </summary>
        [AppKitKey("BlurActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Unlike Active, this has no no-correction value. The view model treats true as a mode
        /// where the shown activation follows the source's Caf state.
        /// </summary>
        [AppKitKey("BlurActiveAuto")]
        [AppKitDefaultValue(false)]
        bool ActiveAuto { get; set; }

        /// <summary>
        /// Intensity defaults to 0, the middle of -3..3. Details and SmoothTransitions instead
        /// default to 50 within 0..100.
        /// </summary>
        [AppKitKey("BlurIntensity")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -3f, 3f)]
        float Intensity { get; set; }

        [AppKitKey("BlurDetails")]
        [AppKitDefaultValue(50f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float Details { get; set; }

        [AppKitKey("BlurSmoothTransitions")]
        [AppKitDefaultValue(50f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float SmoothTransitions { get; set; }
    }
}
