/*
 * Declares the crop correction's settings contract, where each property is bound to a string key
 * through AppKitKey and may carry a default, a validator or a type converter as attributes. Active
 * is the only property marked for activation in both settings and analytics, and it is also the
 * only one with a no-correction value. The three enums at the end give each member a string token
 * through AppKitEnum for the properties converted with AppKitEnumConverter.
 */
using System.ComponentModel;
using System.Drawing;
using Solvanex.Correction.Common.Analytics;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.Crop
{
    public interface ICropCorrection : IBaseCorrection
    {
        [AppKitKey("CropActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        [AppKitKey("CropAuto")]
        [AppKitDefaultValue(false)]
        bool CropAuto { get; set; }

        /// <summary>
        /// Defaults to 0 and has no validator, so no range is enforced at this level.
        /// </summary>
        [AppKitKey("CropRatio")]
        [AppKitDefaultValue(0)]
        float CropRatio { get; set; }

        /// <summary>
        /// The default comes from an attribute nested in CropCorrection rather than
        /// AppKitDefaultValue, because a RectangleF cannot be an attribute argument.
        /// </summary>
        [AppKitKey("CropRect")]
        [AppKitValueValidator(typeof(RectangleF0To1Validator))]
        [TypeConverter(typeof(RectangleFConverter))]
        [CropCorrection.CropRectDefaultValueAttribute]
        RectangleF CropRectangle { get; set; }

        /// <summary>
        /// This is the only key declared as AppKitKeyType.Feedback, and it has neither a default
        /// nor a validator.
        /// </summary>
        [AppKitKey("CropRectAuto", AppKitKeyType.Feedback)]
        [TypeConverter(typeof(RectangleFConverter))]
        RectangleF CropRectangleAuto { get; set; }

        /// <summary>
        /// None of the three output size values has a default or a validator attribute.
        /// </summary>
        [AppKitKey("OutputSize")] float OutputSize { get; set; }
        [AppKitKey("OutputWidth")] float OutputWidth { get; set; }
        [AppKitKey("OutputHeight")] float OutputHeight { get; set; }

        [AppKitKey("OutputSizeUnit")]
        [TypeConverter(typeof(AppKitEnumConverter))]
        OutputSizeUnit OutputSizeUnit { get; set; }

        [AppKitKey("OutputResolution")] float OutputResolution { get; set; }

        [AppKitKey("OutputResolutionUnit")]
        [TypeConverter(typeof(AppKitEnumConverter))]
        OutputResolutionUnit OutputResolutionUnit { get; set; }

        /// <summary>
        /// OutputRotation is the only enum-typed setting without AppKitEnumConverter.
        /// </summary>
        [AppKitKey("OutputRotation")]
        ImageRotation OutputRotation { get; set; }

        [AppKitKey("OutputInterpolation")]
        [TypeConverter(typeof(AppKitEnumConverter))]
        OutputInterpolation OutputInterpolation { get; set; }
    }

    public enum OutputInterpolation
    {
        [AppKitEnum("Auto")] Auto,
        [AppKitEnum("Average")] Average,
        [AppKitEnum("Bilinear")] Bilinear,
        [AppKitEnum("Bicubic")] Bicubic
    }

    public enum OutputResolutionUnit
    {
        /// <summary>
        /// The tokens differ from the member names; for example, PointsPerCentimeter is tagged
        /// "ppc".
        /// </summary>
        [AppKitEnum("dpi")] DotsPerInch,
        [AppKitEnum("ppc")] PointsPerCentimeter
    }

    public enum OutputSizeUnit
    {
        [AppKitEnum("px")] Pixel,
        [AppKitEnum("cm")] Centimeter,
        [AppKitEnum("in")] Inch
    }
}
