using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.WhiteBalance
{
    /// <summary>
    /// Color Balance presets enumuration
    /// </summary>
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum WhiteBalanceColorPreset
    {
        /// <summary>
        /// As shot
        /// </summary>
        [LocalizableEnum("As Shot")]
        [AppKitEnum("AsShot")]
        AsShot = -2,

        /// <summary>
        /// Daylight
        /// </summary>
        [LocalizableEnum("Daylight")]
        [AppKitEnum("Daylight")]
        Daylight = 0,

        /// <summary>
        /// Cloudy
        /// </summary>
        [LocalizableEnum("Cloudy")]
        [AppKitEnum("Cloudy")]
        Cloudy = 1,

        /// <summary>
        /// Tungsten
        /// </summary>
        [LocalizableEnum("Tungsten")]
        [AppKitEnum("Tungsten")]
        Tungsten = 2,

        /// <summary>
        /// Fluorescent
        /// </summary>
        [LocalizableEnum("Fluorescent")]
        [AppKitEnum("Fluo")]
        Fluo = 3,

        /// <summary>
        /// Flash
        /// </summary>
        [LocalizableEnum("Flash")]
        [AppKitEnum("Flash")]
        Flash = 4,

        /// <summary>
        /// Shade
        /// </summary>
        [LocalizableEnum("Shade")]
        [AppKitEnum("Shade")]
        Shade = 5,

        /// <summary>
        /// Manual or custom preset
        /// </summary>
        [LocalizableEnum("Manual or custom")]
        [AppKitEnum("ManualTemp")]
        ManualOrCustom = 6,

        /// <summary>
        /// Fluorescent daylight
        /// </summary>
        [LocalizableEnum("Daylight fluo")]
        [AppKitEnum("DaylightFluo")]
        DayLightFluo = 7,

        /// <summary>
        /// Fluorescent daywhite
        /// </summary>
        [LocalizableEnum("Daywhite fluo")]
        [AppKitEnum("DayWhiteFluo")]
        DayWhiteFluo = 8,

        /// <summary>
        /// Fluorescent white
        /// </summary>
        [LocalizableEnum("White fluo")]
        [AppKitEnum("WhiteFluo")]
        WhiteFluo = 9,

        /// <summary>
        /// Fluorescent cool white
        /// </summary>
        [LocalizableEnum("Cool white fluo")]
        [AppKitEnum("CoolWhiteFluo")]
        CoolWhiteFluo = 10,

        /// <summary>
        /// Fluorescent mercury lamp
        /// </summary>
        [LocalizableEnum("Mercury lamp")]
        [AppKitEnum("MercuryLampFluo")]
        MercuryLampFluo = 11,

        /// <summary>
        /// Fluorescent sodium lamp
        /// </summary>
        [LocalizableEnum("Sodium lamp")]
        [AppKitEnum("SodiumLampFluo")]
        SodiumLampFluo = 12,

        /// <summary>
        /// Fluorescent warm white
        /// </summary>
        [LocalizableEnum("Warm white fluo")]
        [AppKitEnum("WarmWhiteFluo")]
        WarmWhiteFluo = 13,

        /// <summary>
        /// Underwater
        /// </summary>
        [LocalizableEnum("Underwater")]
        [AppKitEnum("Underwater")]
        Underwater = 14,
    }
}
