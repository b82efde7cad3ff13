using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Validators;

using Solvanex.Correction.Lighting.Analytics;
using Solvanex.Correction.Common.Analytics;
using Solvanex.Correction.Common.Converters;
using Solvanex.Correction.Common.DefaultValues;

namespace Solvanex.Correction.Lighting
{
    /// <summary>
    /// Interface for lighting
    /// </summary>
    public interface ILightingCorrection : IBaseCorrection
    {
        /// <summary>
        /// Hides the base Active so this correction can carry its own key and activation
        /// attributes. Both the default and the no-correction value are false, so a fresh settings
        /// set leaves lighting off.
        /// </summary>
        [AppKitKey("LightingActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        new bool Active { get; set; }

        /// <summary>
        /// Lighting correction manual mode
        /// </summary>
        [AppKitKey("LightingMode")]
        [TypeConverter(typeof(AppKitEnumConverter))]
        [AppKitDefaultValue(LightingMode.SlightV3)]
        LightingMode LightingMode { get; set; }

        /// <summary>
        /// Get or set the lighting v3 intensity
        /// </summary>
        [AppKitKey("LightingV3Intensity")]
        [AppKitDefaultValue(25f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float IntensityV3 { get; set; }

        /// <summary>
        /// Get or set the read only intensity (V3) used in UI
        /// </summary>
        [AppKitKey("LightingV3Intensity", AppKitKeyType.Feedback)]
        float IntensityV3Feedback { get; set; }

        /// <summary>
        /// Lighting V3 Region priority mode
        /// </summary>
        [AppKitKey("LightingV3RegionPriorityMode")]
        [TypeConverter(typeof(AppKitEnumConverter))]
        [AppKitDefaultValue(LightingRegionPriorityMode.None)]
        [AnalyticsCorrection("Smart Lighting Spot Weighted mode", typeof(LightingRegionPriorityModeAnalyticsConverter))]
        LightingRegionPriorityMode RegionPriorityMode { get; set; }

        /// <summary>
        /// Manual priority regions, each entry one polygon given as an array of points. The default
        /// comes from RegionDefaultValue rather than a literal, because an attribute argument
        /// cannot be a list of arrays. It shares RegionConverter with RegionsFeedback, so both
        /// round-trip through the same serialized format.
        /// </summary>
        [AppKitKey("LightingPriorityRegions")]
        [TypeConverter(typeof(RegionConverter))]
        [RegionDefaultValue]
        List<Point[]> Regions { get; set; }

        /// <summary>
        /// List of detected regions (Spots). 
        /// This property is READ ONLY and should only be used for feedback
        /// </summary>
        [AppKitKey("LightingDetectedPriorityRegions", AppKitKeyType.Feedback)]
        [TypeConverter(typeof(RegionConverter))]
        List<Point[]> RegionsFeedback { get; set; }

        /// <summary>
        /// Get or set the lighting V2 intensity
        /// </summary>
        [AppKitKey("LightingV2Intensity")]
        [AppKitDefaultValue(50f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200f)]
        float IntensityV2 { get; set; }

        /// <summary>
        /// Get or set the read only intensity (V2) used in UI
        /// </summary>
        [AppKitKey("LightingV2Intensity", AppKitKeyType.Feedback)]
        float IntensityV2Feedback { get; set; }

        /// <summary>
        /// Lighting V1 Mode
        /// </summary>
        [AppKitKey("LightingAutoMode")]
        [TypeConverter(typeof(AppKitEnumConverter))]
        [AppKitDefaultValue(LightingV1Mode.Slight)]
        LightingV1Mode LightingV1Mode { get; set; }

        /// <summary>
        /// Lighting auto intensity
        /// </summary>
        [AppKitKey("LightingIntensity")]
        [AppKitDefaultValue(70f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 150f)]
        float Intensity { get; set; }

        /// <summary>
        /// Manual ressource. The AutoOuput value is used in UI, and depends on automatic values
        /// </summary>
        [AppKitKey("LightingIntensity", AppKitKeyType.Feedback)]
        float IntensityAutoOutput { get; set; }

        /// <summary>
        /// Lighting auto intensity automatic mode
        /// </summary>
        [AppKitKey("LightingIntensityAuto")]
        [AppKitDefaultValue(true)]
        bool IntensityAuto { get; set; }

        /// <summary>
        /// Lighting black point.
        /// </summary>
        [AppKitKey("LightingBlackPoint")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 254f)]
        float BlackPoint { get; set; }

        /// <summary>
        /// Manual ressource. The AutoOuput value is used in UI, and depends on automatic values
        /// </summary>
        [AppKitKey("LightingBlackPoint", AppKitKeyType.Feedback)]
        float BlackPointAutoOutput { get; set; }

        /// <summary>
        /// Lighting white point.
        /// </summary>
        [AppKitKey("LightingWhitePoint")]
        [AppKitDefaultValue(255f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 1f, 255f)]
        float WhitePoint { get; set; }

        /// <summary>
        /// Manual ressource. The AutoOuput value is used in UI, and depends on automatic values
        /// </summary>
        [AppKitKey("LightingWhitePoint", AppKitKeyType.Feedback)]
        float WhitePointAutoOutput { get; set; }

        /// <summary>
        /// Lighting black and white point automatic mode.
        /// </summary>
        [AppKitKey("LightingBlackAndWhitePointAuto")]
        [AppKitDefaultValue(true)]
        bool BlackAndWhitePointAuto { get; set; }

        /// <summary>
        /// Get or set the gamma
        /// </summary>
        [AppKitKey("LightingGamma")]
        [AppKitDefaultValue(1f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0.1f, 10f)]
        float Gamma { get; set; }
        /// <summary>
        /// Manual ressource. The AutoOuput value is used in UI, and depends on automatic values
        /// </summary>
        [AppKitKey("LightingGamma", AppKitKeyType.Feedback)]
        float GammaAutoOutput { get; set; }
        /// <summary>
        /// Lighting gamma automatic mode
        /// </summary>
        [AppKitKey("LightingGammaAuto")]
        [AppKitDefaultValue(true)]
        bool GammaAuto { get; set; }
        /// <summary>
        /// Get or set the Lighting Radius
        /// </summary>
        [AppKitKey("LightingRadius")]
        [AppKitDefaultValue(5f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 50f)]
        float Radius { get; set; }
        /// <summary>
        /// Manual ressource. The AutoOuput value is used in UI, and depends on automatic values
        /// </summary>
        [AppKitKey("LightingRadius", AppKitKeyType.Feedback)]
        float RadiusAutoOutput { get; set; }
        /// <summary>
        /// Get or set the radius automatic mode
        /// </summary>
        [AppKitKey("LightingRadiusAuto")]
        [AppKitDefaultValue(true)]
        bool RadiusAuto { get; set; }


        /// <summary>
        /// Get or set the shadow preservation
        /// </summary>
        [AppKitKey("LightingShadowPreservation")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float ShadowPreservation { get; set; }
        /// <summary>
        /// Lighting shadow preservation automatic mode
        /// </summary>
        [AppKitKey("LightingShadowPreservationAuto")]
        [AppKitDefaultValue(true)]
        bool ShadowPreservationAuto { get; set; }

        /// <summary>
        /// Get or set Global Contrast
        /// </summary>
        [AppKitKey("LightingContrastGlobal")]
        [AppKitDefaultValue(20f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -50f, 50f)]
        float GlobalContrast { get; set; }

        /// <summary>
        /// Manual ressource. The AutoOuput value is used in UI, and depends on automatic values
        /// </summary>
        [AppKitKey("LightingContrastGlobal", AppKitKeyType.Feedback)]
        float GlobalContrastAutoOutput { get; set; }

        /// <summary>
        /// Lighting lighting global automatic mode
        /// </summary>
        [AppKitKey("LightingContrastGlobalAuto")]
        [AppKitDefaultValue(true)]
        bool GlobalContrastAuto { get; set; }

        /// <summary>
        /// Get or set Local Contrast
        /// </summary>
        [AppKitKey("LightingContrastLocal")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200f)]
        float LocalContrast { get; set; }

        /// <summary>
        /// Manual ressource. The AutoOuput value is used in UI, and depends on automatic values
        /// </summary>
        [AppKitKey("LightingContrastLocal", AppKitKeyType.Feedback)]
        float LocalContrastAutoOutput { get; set; }

        /// <summary>
        /// Lighting lighting local automatic mode
        /// </summary>
        [AppKitKey("LightingContrastLocalAuto")]
        [AppKitDefaultValue(true)]
        bool LocalContrastAuto { get; set; }		

        /// <summary>
        /// Smart Lighting (V3) engine options, each sent by its validator from the application
        /// settings when an image is processed (see LightingV3CorrectionOptimizationValidatorBase).
        /// Written for the validators; keys named after the options.
        /// </summary>
        [AppKitKey("LightingV3EnableCurvesV2")]
        bool EnableCurvesV2 { get; set; }

        [AppKitKey("LightingV3EnableNoiseLimitation")]
        bool EnableNoiseLimitation { get; set; }

        [AppKitKey("LightingV3UseBlackWhitePointsTuning")]
        bool UseBlackWhitePointsTuning { get; set; }

        [AppKitKey("LightingV3UseOptimizationActive")]
        bool UseOptimizationActive { get; set; }

        [AppKitKey("LightingV3UseSmoothClippingActive")]
        bool UseSmoothClippingActive { get; set; }
    }
}
