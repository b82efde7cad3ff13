/*
 * Declares the keystoning correction settings as interface properties. Each property is tagged
 * with a settings key string, and all but Points also declare a default value. The numeric
 * properties name a range validator with lower and upper bounds. Mode and Points are given type
 * converters.
 */
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.Keystoning
{
    public interface IKeystoningCorrection : IBaseCorrection
    {
        /// <summary>
        /// Active is the only property marked with the activation attribute, and its no-correction
        /// value of false matches its default.
        /// </summary>
        [AppKitCorrectionActivation]
        [AppKitNoCorrectionValue(false)]
        [AppKitKey("KeystoningActive")]
        [AppKitDefaultValue(false)]
        bool Active { get; set; }
        /// <summary>
        /// UpDown and LeftRight share the same bounds, -125 to 125, and the same default of 0.
        /// </summary>
        [AppKitKey("KeystoningUpDown")]
        [AppKitValueValidator(typeof(IntValueRangeValidator), -125, 125)]
        [AppKitDefaultValue(0)]
        int UpDown { get; set; }
        [AppKitKey("KeystoningLeftRight")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(IntValueRangeValidator), -125, 125)]
        int LeftRight { get; set; }
        [AppKitKey("KeystoningHorizon")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -180.0f, 180.0f)]
        float Horizon { get; set; }
        /// <summary>
        /// Scale defaults to 100, which lies within its bounds of 50 to 200.
        /// </summary>
        [AppKitKey("KeystoningScale")]
        [AppKitDefaultValue(100)]
        [AppKitValueValidator(typeof(IntValueRangeValidator), 50, 200)]
        int Scale { get; set; }
        [AppKitKey("KeystoningHVRatio")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(IntValueRangeValidator), -100, 100)]
        int HVRatio { get; set; }
        [AppKitKey("KeystoningMode")]
        [AppKitDefaultValue(KeystoningMode.None)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        KeystoningMode Mode { get; set; }

        /// <summary>
        /// Points is the only property here without a default attribute, and it converts through
        /// the Converter type nested in QuadPoints.
        /// </summary>
        [TypeConverter(typeof(QuadPoints.Converter))]
        [AppKitKey("KeystoningPoints")]
        QuadPoints Points { get; set; }

        [AppKitKey("KeystoningKeepCenter")]
        [AppKitDefaultValue(true)]
        bool KeepCenter { get; set; }
    }
}
