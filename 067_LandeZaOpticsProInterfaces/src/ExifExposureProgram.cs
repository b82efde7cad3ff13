/*
 * Maps the EXIF exposure program codes 0 to 9 onto members stored as short, each with an analytics
 * label read by AnalyticsDescriptionAttribute.GetDescription and a localizable display text
 * resolved through LocalizedEnumConverter.
 */
using System.ComponentModel;
using LandeZa.OpticsPro.Interfaces.Analytics;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Interfaces
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ExifExposureProgram : short
    {
        /// <summary>
        /// Code 0 appears as Unknown in both analytics and the display, not as the member name
        /// NotDefined.
        /// </summary>
        [AnalyticsDescription("Unknown")]
        [LocalizableEnum("Unknown")]
        NotDefined = 0,

        [AnalyticsDescription("Manual")]
        [LocalizableEnum("Manual (M)")]
        Manual = 1,

        /// <summary>
        /// Display texts add the usual camera mode letter, for example Normal (P), while the
        /// analytics labels stay without it.
        /// </summary>
        [AnalyticsDescription("Normal")]
        [LocalizableEnum("Normal (P)")]
        NormalProgram = 2,

        [AnalyticsDescription("Aperture Priority")]
        [LocalizableEnum("Aperture priority (A/Av) ")]
        AperturePriority = 3,

        [AnalyticsDescription("Shutter Speed Priority")]
        [LocalizableEnum("Shutter priority (S/Tv)")]
        ShutterPriority = 4,

        [AnalyticsDescription("Creative")]
        [LocalizableEnum("Creative mode")]
        CreativeProgram = 5,

        [AnalyticsDescription("Action")]
        [LocalizableEnum("Action mode")]
        ActionProgram = 6,

        [AnalyticsDescription("Portrait")]
        [LocalizableEnum("Portrait mode")]
        PortraitMode = 7,

        [AnalyticsDescription("Landscape")]
        [LocalizableEnum("Landscape mode")]
        LandscapeMode = 8,

        [AnalyticsDescription("Night")]
        [LocalizableEnum("Night mode")]
        NightMode = 9
    }
}
