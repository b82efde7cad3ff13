/*
 * Declares the stored settings of the creative blur correction. Attributes tie each property to a
 * persisted key, a default value and, for the sliders, an allowed range. The preview tool and its
 * context read and write CenterPoint and Active through this interface.
 */
using System.ComponentModel;
using System.Windows;
using Solvanex.Correction.Common.Analytics;
using Solvanex.Correction.Common.DefaultValues;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.CreativeBlur
{
    public interface ICreativeBlurCorrection : IBaseCorrection
    {
        /// <summary>
        /// The tool context sets this to true on every centre update, so dragging the centre also
        /// switches the correction on.
        /// </summary>
        [AppKitKey("VignettedBlurActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]      
        [AnalyticsCorrectionActivation]      
        bool Active { get; set; }

        /// <summary>
        /// Relative image coordinates, kept within 0 to 1 by the preview tool's clamping. The
        /// default of (0.5, 0.5) is the image centre.
        /// </summary>
        [AppKitKey("VignettedBlurCenterPoint")]
        [PointDefaultValue(0.5, 0.5)]
        [TypeConverter(typeof (PelveNex.CorrectionEngine.Settings.Converters.PointConverter))]
        Point CenterPoint { get; set; }

        [AppKitKey("VignettedBlurBlendFactor")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(0d, 100d)]
        float Diffusion { get; set; }

        /// <summary>
        /// The key names do not match the property names. Intensity is stored under the key ending
        /// in Radius, and Radius under the VignetteSize key. Rename the properties only if the keys
        /// stay unchanged.
        /// </summary>
        [AppKitKey("VignettedBlurRadius")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(0d, 50d)]
        float Intensity { get; set; }

        [AppKitKey("VignettedBlurVignetteSize")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(0d, 200d)]
        float Radius { get; set; }

        [AppKitKey("VignettedBlurRoundness")]
        [AppKitDefaultValue(50f)]
        [AppKitValueValidator(0d, 100d)]
        float Roundness { get; set; }

        [AppKitKey("VignettedBlurTransition")]
        [AppKitDefaultValue(50f)]
        [AppKitValueValidator(0d, 100d)]
        float Transition { get; set; }

        /// <summary>
        /// The enum converter reads and writes the mode through the AppKitEnum names on
        /// CreativeBlurMode.
        /// </summary>
        [AppKitKey("VignettedBlurMode")]
        [AppKitDefaultValue(CreativeBlurMode.Vignetting)]
        [TypeConverter(typeof (AppKitEnumConverter))]
        CreativeBlurMode Mode { get; set; }
    }
}
