/*
 * Declares the vignetting correction settings as a mode enum plus an interface of properties,
 * where attributes tie each property to a settings key and a default value, and give each float a
 * 0 to 100 range validator.
 */
using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.LocalizationHelpers;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Solvanex.Correction.Vignetting
{
    /// <summary>
    /// Each value has two names: a localized display label and a separate stored AppKit name, so
    /// Auto is stored as "Auto" but shown with the longer label.
    /// </summary>
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum VignettingType {
        [LocalizableEnum("Manual")]
        [AppKitEnum("Manual")]
        Manual,
        [LocalizableEnum("Auto with LandeZa Optics Module")]
        [AppKitEnum("Auto")]
        Auto
    };

    public interface IVignettingCorrection : IBaseCorrection
    {
        /// <summary>
        /// Both the default and the no-correction value are false, so the correction starts
        /// switched off.
        /// </summary>
        [AppKitKey("VignettingActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// The mode defaults to Auto, and the AppKit converter reads and writes it by its stored
        /// name.
        /// </summary>
        [AppKitKey("VignettingType")]
        [AppKitDefaultValue(VignettingType.Auto)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        VignettingType VignettingType { set; get; }

        [AppKitKey("VignettingTypeAuto")]
        [AppKitDefaultValue(false)]
        bool VignettingTypeAuto { set; get; }

        /// <summary>
        /// Intensity defaults to 100, the top of its range.
        /// </summary>
        [AppKitKey("VignettingIntensity")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float VignettingIntensity { set; get; }

        [AppKitKey("VignettingIntensityAuto")]
        [AppKitDefaultValue(true)]
        bool VignettingIntensityAuto { set; get; }

        /// <summary>
        /// Clipping defaults to 50, the middle of its 0 to 100 range.
        /// </summary>
        [AppKitKey("VignettingClipping")]
        [AppKitDefaultValue(50f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float VignettingClipping { set; get; }

        [AppKitKey("VignettingClippingAuto")]
        [AppKitDefaultValue(true)]
        bool VignettingClippingAuto { set; get; }

        /// <summary>
        /// Defaults to 0, the bottom of its range, and unlike intensity and clipping it has no
        /// paired Auto flag.
        /// </summary>
        [AppKitKey("VignettingMidFieldIntensity")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float VignettingMidFieldIntensity { set; get; }
    }
}
