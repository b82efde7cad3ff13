/*
 * White-balance presets: the negative values mark as-shot and unknown, 0 to 14 name presets, and
 * WB_LastStringPresetID, 15, is one past the last.
 */
namespace PelveNex.CorrectionEngine.Metadata
{
    public enum StringPresetID
    {
        // Miscellaneous.
        WB_AsShot = -2,
        WB_Unknown = -1,

        WB_FirstStringPresetID = 0,
        /// <summary>
        /// Shares 0 with WB_FirstStringPresetID, so presets read First &lt;= v &lt; Last.
        /// </summary>
        WB_Daylight = 0,
        WB_Cloudy = 1,
        WB_Tungstene = 2,
        WB_Fluo = 3,
        WB_Flash = 4,
        WB_Shade = 5,

        // Manual set.
        WB_ManualTemp = 6,
        WB_DaylightFluo = 7,
        WB_DayWhiteFluo = 8,
        WB_WhiteFluo = 9,
        WB_CoolWhiteFluo = 10,
        WB_MercuryLampFluo = 11,
        WB_SodiumLampFluo = 12,
        WB_WarmWhiteFluo = 13,
        WB_Underwater = 14,
        WB_LastStringPresetID = 15
    }
}
