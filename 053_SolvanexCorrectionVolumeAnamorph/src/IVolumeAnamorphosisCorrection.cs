/*
 * Declares the settings contract for a volume anamorphosis correction. Each property carries a
 * storage key and a default, the three intensities are range-validated between 0 and 200, and the
 * enum selects the distortion type with localized display names.
 */
using System;
using System.ComponentModel;
using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.VolumeAnamorphosis
{
    public interface IVolumeAnamorphosisCorrection : IBaseCorrection
    {
        /// <summary>
        /// Both the default and the no-correction value are false, so the correction is inactive
        /// unless enabled.
        /// </summary>
        [AppKitKey("AnamorphosisActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        [AppKitKey("AnamorphosisType")]
        [AppKitDefaultValue(VolumeAnamorphosisType.Spherical)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        VolumeAnamorphosisType Type { get; set; }

        [AppKitKey("AnamorphosisRadial")]
        [AppKitDefaultValue(150f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200f)]
        float RadialIntensity { get; set; }

        [AppKitKey("AnamorphosisHorizontal")]
        [AppKitDefaultValue(100f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200f)]
        float HorizontalIntensity { get; set; }

        /// <summary>
        /// The defaults differ per axis: radial 150, horizontal 100 and vertical 0, all inside the
        /// same 0–200 range.
        /// </summary>
        [AppKitKey("AnamorphosisVertical")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200f)]
        float VerticalIntensity { get; set; }
    }

    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Localizable(true)]
    public enum VolumeAnamorphosisType
    {
        /// <summary>
        /// The AppKitEnum names match the identifiers, but the localization keys differ: Spherical
        /// uses Diagonal and Cylindrical uses Horizontal / Vertical.
        /// </summary>
        [AppKitEnum("Spherical")]
        [LocalizableEnum("Diagonal")]
        Spherical = 0,
        
        [AppKitEnum("Cylindrical")]
        [LocalizableEnum("Horizontal / Vertical")]
        Cylindrical = 1
    }
}
