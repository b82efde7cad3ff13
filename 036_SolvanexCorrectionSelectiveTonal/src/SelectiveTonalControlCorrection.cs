/*
 * Declares the stored settings of the selective tonal correction: an interface whose attributes
 * give each property a settings key and a default, plus a range check on the floats, and a shared
 * property-bag class that implements it. Two sets of tone values sit side by side, one under
 * LightingV2 keys and one under LightingV3 keys, and the view models choose which set is edited.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Validators;
using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.SelectiveTonalControl
{
    /// <summary>
    /// Holds values only; the keys, defaults and bounds are declared on the interface attributes,
    /// not here.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SelectiveTonalControlCorrection : ISelectiveTonalControlCorrection, PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionDescriptor<ISelectiveTonalControlCorrection>
    {
        public bool Active { get; set; }
        public float HighLights { get; set; }
        public float Midtones { get; set; }
        public float LowLights { get; set; }
        public float BlackPoint { get; set; }

        /// <summary>
        /// The V3 set has five values, including WhitePointV3, which has no V2 counterpart.
        /// </summary>
        public float HighLightsV3 { get; set; }
        public float MidtonesV3 { get; set; }
        public float ShadowsV3 { get; set; }
        public float BlackPointV3 { get; set; }
        public float WhitePointV3 { get; set; }
    }

    public interface ISelectiveTonalControlCorrection : PelveNex.CorrectionEngine.Settings.Interfaces.IBaseCorrection
    {
        /// <summary>
        /// Active defaults to false, uses false as its no-correction value, and is the property
        /// marked for correction activation and analytics.
        /// </summary>
        [AppKitKey("SelectiveTonalControlActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Every float in this interface defaults to 0 and carries a FloatValueRangeValidator with
        /// bounds -100 and 100.
        /// </summary>
        [AppKitKey("LightingV2HiLightsGain")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float HighLights { get; set; }

        [AppKitKey("LightingV2BrightnessAmount")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float Midtones { get; set; }

        [AppKitKey("LightingV2LoLightsGain")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float LowLights { get; set; }

        [AppKitKey("LightingV2BlackPoint")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float BlackPoint { get; set; }

        /// <summary>
        /// Property names and key names do not always match, for example ShadowsV3 is stored under
        /// LightingV3Shadows, V2 LowLights under LightingV2LoLightsGain and V2 Midtones under
        /// LightingV2BrightnessAmount.
        /// </summary>
        [AppKitKey("LightingV3Highlights")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float HighLightsV3 {
            get;
            set; }

        [AppKitKey("LightingV3MidTones")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float MidtonesV3 {
            get;
            set;
        }

        [AppKitKey("LightingV3Shadows")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float ShadowsV3 {
            get;
            set;
        }

        [AppKitKey("LightingV3BlackPoint")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float BlackPointV3 {
            get;
            set;
        }

        [AppKitKey("LightingV3WhitePoint")]
        [AppKitDefaultValue(0.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float WhitePointV3 {
            get;
            set;
        }
    }
}
