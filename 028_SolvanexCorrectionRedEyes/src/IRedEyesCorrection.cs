/*
 * Declares the settings contract for red-eye correction. Each property is bound to a settings key
 * through attributes, with defaults and type converters for string storage. Editable lists of
 * regions and ellipses sit next to matching feedback keys. The enum picks whether correction works
 * on detected eyes or on drawn regions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.Analytics;
using Solvanex.Correction.Common;
using PelveNex.CorrectionEngine.Settings.Converters;
using Solvanex.Correction.RedEyes.Analytics;
using Solvanex.Correction.RedEyes.Converters;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.RedEyes
{
    public interface IRedEyesCorrection : IBaseCorrection
    {
        /// <summary>
        /// Both the default and the no-correction value are false, so correction stays off unless
        /// it is switched on explicitly.
        /// </summary>
        [AppKitKey("RedEyeCorrectionActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }


        [AppKitKey("RedEyeLocateMode")]
        [TypeConverter(typeof(AppKitEnumConverter))]
        [AppKitDefaultValue(RedEyeLocateMode.DetectedEyes)]
        [AnalyticsCorrection("Red Eye mode", typeof(RedEyeModeAnalyticsConverter))]
        RedEyeLocateMode Mode { get; set; }


        /// <summary>
        /// Editable regions are stored under their own key; the Feedback-typed key below carries a
        /// separate list, and both use the same converter.
        /// </summary>
        [AppKitKey("RedEyeRegions")]
        [TypeConverter(typeof(RedEyeRegionConverter))]
        [RedEyeRegionDefaultValue]
        List<IRedEyeRegion> Regions { get; set; }


        [AppKitKey("RedEyeAllRegions", AppKitKeyType.Feedback)]
        [TypeConverter(typeof(RedEyeRegionConverter))]
        List<IRedEyeRegion> RegionsFeedback { get; set; }


        /// <summary>
        /// Ellipses are serialized through PupilConverter, whose deserializer table handles
        /// List&lt;IPupil&gt;.
        /// </summary>
        [AppKitKey("RedEyeEllipses")]
        [TypeConverter(typeof(PupilConverter))]
        [PupilDefaultValue]
        List<IPupil> Ellipses { get; set; }


        [AppKitKey("RedEyeAllEllipses", AppKitKeyType.Feedback)]
        [TypeConverter(typeof(PupilConverter))]
        List<IPupil> EllipsesFeedback { get; set; }
    }

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum RedEyeLocateMode
    {
        /// <summary>
        /// Undefined maps to an empty key string; the other members map to their own names via
        /// nameof, so renaming a member changes its stored value.
        /// </summary>
        [AppKitEnum("")]
        Undefined,
        [AppKitEnum(nameof(RedEyeLocateMode.DetectedEyes))]
        DetectedEyes,
        [AppKitEnum(nameof(RedEyeLocateMode.RedEyeRegions))]
        RedEyeRegions,
    }
}
