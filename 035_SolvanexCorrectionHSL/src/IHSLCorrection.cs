/*
 * Declares the settings contract for a hue/saturation/luminance correction: an on/off flag, a
 * master adjustment, and separate hue, saturation and luminance values for six colour ranges (red,
 * yellow, green, cyan, blue and magenta). Each property carries attributes naming its settings
 * key, its default and a float range validator with explicit bounds. Every float defaults to 0,
 * and the hue bounds are twice as wide as the saturation and luminance bounds.
 */
using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.HSL
{
    /// <summary>
    /// Extends IBaseCorrection, so an implementer must satisfy both contracts; everything added
    /// here is a float property with a getter and a setter.
    /// </summary>
    public interface IHSLCorrection : IBaseCorrection
    {
        /// <summary>
        /// The new modifier hides any inherited Active, so these attributes belong to the property
        /// as seen through IHSLCorrection. Both the default and the no-correction value are false,
        /// and the property is tagged as the activation switch for both the settings layer and
        /// analytics.
        /// </summary>
        [AppKitKey("HSLActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        new bool Active 
        { 
            get;
            set;
        }

        /// <summary>
        /// Master values form the first triple; the six colour triples that follow repeat the same
        /// pattern. Hue bounds are -180 to 180, a 360-wide span, so for example 180 and -180 sit at
        /// opposite ends of the allowed range.
        /// </summary>
        [AppKitKey("HSLMasterHue")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180f, 180f)]
        float MasterHue
        {
            get;
            set;
        }

        /// <summary>
        /// Saturation and luminance triples use -100 to 100 instead of the hue bounds, so a value
        /// such as 150 lies outside the range passed to the validator.
        /// </summary>
        [AppKitKey("HSLMasterSaturation")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float MasterSaturation
        {
            get;
            set;
        }

        [AppKitKey("HSLMasterLuminance")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float MasterLuminance
        {
            get;
            set;
        }

        /// <summary>
        /// Each key is "HSL" followed by the property name, for example "HSLRedHue"; keep this
        /// pairing when renaming a property, because the key string is written out separately from
        /// the name.
        /// </summary>
        [AppKitKey("HSLRedHue")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180f, 180f)]
        float RedHue
        {
            get;
            set;
        }

        [AppKitKey("HSLRedSaturation")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float RedSaturation
        {
            get;
            set;
        }

        [AppKitKey("HSLRedLuminance")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float RedLuminance
        {
            get;
            set;
        }


        /// <summary>
        /// Yellow uses the same bounds and defaults as red; only the key strings differ.
        /// </summary>
        [AppKitKey("HSLYellowHue")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180f, 180f)]
        float YellowHue
        {
            get;
            set;
        }

        [AppKitKey("HSLYellowSaturation")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float YellowSaturation
        {
            get;
            set;
        }

        [AppKitKey("HSLYellowLuminance")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float YellowLuminance
        {
            get;
            set;
        }

        [AppKitKey("HSLGreenHue")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180f, 180f)]
        float GreenHue
        {
            get;
            set;
        }

        [AppKitKey("HSLGreenSaturation")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float GreenSaturation
        {
            get;
            set;
        }

        [AppKitKey("HSLGreenLuminance")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float GreenLuminance
        {
            get;
            set;
        }


        /// <summary>
        /// Cyan sits between green and blue in declaration order, matching the sequence of the
        /// colour triples.
        /// </summary>
        [AppKitKey("HSLCyanHue")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180f, 180f)]
        float CyanHue
        {
            get;
            set;
        }

        [AppKitKey("HSLCyanSaturation")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float CyanSaturation
        {
            get;
            set;
        }

        [AppKitKey("HSLCyanLuminance")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float CyanLuminance
        {
            get;
            set;
        }


        [AppKitKey("HSLBlueHue")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180f, 180f)]
        float BlueHue
        {
            get;
            set;
        }

        [AppKitKey("HSLBlueSaturation")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float BlueSaturation
        {
            get;
            set;
        }

        [AppKitKey("HSLBlueLuminance")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float BlueLuminance
        {
            get;
            set;
        }

        /// <summary>
        /// Magenta is the last of the six colour triples.
        /// </summary>
        [AppKitKey("HSLMagentaHue")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180f, 180f)]
        float MagentaHue
        {
            get;
            set;
        }

        [AppKitKey("HSLMagentaSaturation")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float MagentaSaturation
        {
            get;
            set;
        }

        /// <summary>
        /// The final property keeps the -100 to 100 bounds and 0 default, like the other luminance
        /// values.
        /// </summary>
        [AppKitKey("HSLMagentaLuminance")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float MagentaLuminance
        {
            get;
            set;
        }
    }
}
