/*
 * Collects engine-wide enumerations and one opaque native value. ColorRenderingType numbers
 * rendering choices in separate blocks: camera bodies from 1 to 42, one film group from 1000 to
 * 1026, further groups at 1250, 1500 and 1750, and ICC and custom entries from 2000 upward. Each
 * block has First and Last markers. Where a marker shares its value with a real entry, the enum
 * holds duplicate values. LANDEZAImageFormats numbers formats independently of FileFormat, and
 * StringPresetID lists white-balance presets.
 */
using System.Runtime.InteropServices;
using PelveNex.CorrectionEngine.Images;
using PelveNex.CorrectionEngine.Memory;
using PelveNex.CorrectionEngine.Interfaces;

namespace PelveNex.CorrectionEngine {
    /// <summary>
    /// The Last markers sit one past a block's final entry, so Last − First gives the block size;
    /// for the BW group, 1776 − 1750 = 26 entries.
    /// </summary>
    public enum ColorRenderingType : int
    {
        RenderingCustomBody = 3011,
        RenderingCustomFilm = 3010,
        RenderingRGBCustomBody = 3009,
        RenderingICCUserLast = 3008,
        RenderingICCUserSelectCustom = 3007,
        RenderingICCFileLast = 3006,
        RenderingICCFileFirst = 3001,
        /// <summary>
        /// The ICC file base is 3000, one below ICCFileFirst at 3001, and the user and custom
        /// entries continue from 3006 to 3011.
        /// </summary>
        RenderingICCFileBase = 3000,
        /// <summary>
        /// ICCLast is 2002, one past RawFid at 2001, so the ICC raw block holds 2000 and 2001.
        /// </summary>
        RenderingICCLast = 2002,
        RenderingICCRawFid = 2001,
        RenderingICCRawLin = 2000,
        RenderingLastArgBW = 1776,
        RenderingAgfaAPX100 = 1775,
        RenderingRolleiOrtho25 = 1774,
        RenderingRolleiRetro80S = 1773,
        RenderingRollei100Tonal = 1772,
        RenderingIlfordDelta100 = 1771,
        RenderingKodakHIEFiltre = 1770,
        RenderingAgfaAPX25 = 1769,
        RenderingRolleiIR400 = 1768,
        RenderingKodakHIE = 1767,
        RenderingPolaroid672 = 1766,
        RenderingPolaroid667 = 1765,
        RenderingPolaroid664 = 1764,
        RenderingFujiNeopan1600 = 1763,
        RenderingIlfordFP4Plus125 = 1762,
        RenderingKodakTmax400 = 1761,
        RenderingKodakTmax100 = 1760,
        RenderingIlfordDelta3200 = 1759,
        RenderingIllfordHPS800 = 1758,
        RenderingKodakTMax3200 = 1757,
        RenderingKodakTriX400 = 1756,
        RenderingKodakBW400CN = 1755,
        RenderingIllfordXP2 = 1754,
        RenderingIllfordPanFPlus50 = 1753,
        RenderingIllfordHP5Plus400 = 1752,
        RenderingIllfordDelta400 = 1751,
        RenderingFujiNeopanAcros100 = 1750,
        /// <summary>
        /// This marker duplicates the first BW entry's value, 1750; for duplicated values,
        /// Enum.ToString and Enum.GetName may return either name.
        /// </summary>
        RenderingFirstArgBW = 1750,
        RenderingLastArgCrossProcessed = 1502,
        RenderingFujiSuperia200E6 = 1501,
        RenderingKodakElite100C41 = 1500,
        RenderingFirstArgCrossProcessed = 1500,
        RenderingLastArgNegative = 1261,
        RenderingLomoRedScale100 = 1260,
        RenderingAgfaVista200 = 1259,
        RenderingFujiSuperia200 = 1258,
        RenderingAgfaUltraColor100 = 1257,
        RenderingKodakEliteColor400 = 1256,
        RenderingKodakEliteColor200 = 1255,
        RenderingKodakPortra160VC = 1254,
        RenderingKodakPortra160NC = 1253,
        RenderingFujiSuperiaXtra800 = 1252,
        RenderingFujiSuperiaReala100 = 1251,
        RenderingFujiSuperiaHG1600 = 1250,
        RenderingFirstArgNegative = 1250,
        /// <summary>
        /// LastArg closes only the 1000–1026 group, so a FirstArg..LastArg range test excludes the
        /// 1250, 1500 and 1750 groups.
        /// </summary>
        RenderingLastArg = 1027,
        RenderingLomoXProSlide200 = 1026,
        RenderingFujiSensia100 = 1025,
        RenderingAgfaPrecisa100 = 1024,
        RenderingPolaroidPolachrome = 1023,
        RenderingKodakEIR = 1022,
        RenderingFujiProvia400XRXP = 1021,
        RenderingFujiFP100c = 1020,
        RenderingPolaroid690 = 1019,
        RenderingPolaroid669 = 1018,
        RenderingFujiProvia400F = 1017,
        RenderingKodakElitechrome200 = 1016,
        RenderingKodakElitechrome400 = 1015,
        RenderingKodakEliteExtraColour100 = 1014,
        RenderingKodakE100GXEktachrome100 = 1013,
        RenderingKodakKodachrome200 = 1012,
        RenderingKodakKodachrome64 = 1011,
        RenderingKodakKodachrome25 = 1010,
        RenderingKodakEkta64T = 1009,
        RenderingKodakEkta100VS = 1008,
        RenderingFujiVelvia50 = 1007,
        RenderingFujiProvia100 = 1006,
        RenderingFujiAstia100 = 1005,
        RenderingKod64 = 1004,
        RenderingEkta100VS = 1003,
        RenderingVelvia = 1002,
        RenderingProvia = 1001,
        RenderingAstia = 1000,
        RenderingFirstArg = 1000,
        /// <summary>
        /// LastBody is 43, one past the final body at 42, and FirstBody shares the value 1 with
        /// Neutral, so the body block spans 1 through 42.
        /// </summary>
        RenderingLastBody = 43,
        RenderingNikonD4 = 42,
        RenderingNikonD7000 = 41,
        RenderingLandeZaNeutre50 = 40,
        RenderingOlympusE450 = 39,
        RenderingOlympusE3 = 38,
        RenderingPentaxKm = 37,
        RenderingNikonD3X = 36,
        RenderingSonyA900 = 35,
        RenderingCanon5DMk2 = 34,
        RenderingNikonD90 = 33,
        RenderingCanon50D = 32,
        RenderingCanon50DNeutre = 31,
        RenderingLandeZaNeutre = 30,
        RenderingNikonD3Neutre = 29,
        RenderingCanon1000D = 28,
        RenderingSonyA350 = 27,
        RenderingSonyA700 = 26,
        RenderingPentaxK20D = 25,
        RenderingCanon450D = 24,
        RenderingSamsungGX20 = 23,
        RenderingNikonD3 = 22,
        RenderingNikonD300 = 21,
        RenderingCanon40D = 20,
        RenderingCanon1Ds = 19,
        RenderingCanon1DMk3 = 18,
        RenderingFujiS5 = 17,
        RenderingPentaxK10D = 16,
        RenderingFujiS3 = 15,
        RenderingCanon1DsMk2 = 14,
        RenderingNikonD40 = 13,
        RenderingNikonD80 = 12,
        RenderingCanon400D = 11,
        RenderingSonyA100 = 10,
        RenderingNikonD200 = 9,
        RenderingNikonD2X = 8,
        RenderingNikonD70 = 7,
        RenderingKonica5D = 6,
        RenderingCanon350D = 5,
        RenderingCanon1DMk2N = 4,
        RenderingCanon1DMk2 = 3,
        RenderingFidelity = 2,
        RenderingNeutral = 1,
        RenderingFirstBody = 1,
        /// <summary>
        /// Original is 0 and Undef is -1, so a default value of 0 selects Original rather than
        /// Undef.
        /// </summary>
        RenderingOriginal = 0,
        RenderingUndef = -1
    }
    /// <summary>
    /// Higher numbers mean less saturation: 1 is High and 4 is Low, and 0 keeps the original.
    /// </summary>
    public enum ColorSaturationModeType : int
    {
        ModeSaturationLow = 4,
        ModeSaturationMedLow = 3,
        ModeSaturationMedHigh = 2,
        ModeSaturationHigh = 1,
        ModeSaturationOriginal = 0
    }
    /// <summary>
    /// These numbers differ from FileFormat, for example NRW is 22 here but 14 there, so a plain
    /// cast between the two enums gives the wrong format; fmtLast is one past NRW.
    /// </summary>
    public enum LANDEZAImageFormats : int
    {
        fmtLast = 23,
        fmtNRW = 22,
        fmtDRF = 21,
        fmtDXR = 20,
        fmtRW2 = 19,
        fmtORF = 18,
        fmtPEF = 17,
        fmtMCR = 16,
        fmtBMP = 15,
        fmtPNG = 14,
        fmtCFA = 13,
        fmtRAF = 12,
        fmtARW = 11,
        fmtMRW = 10,
        fmtCRW = 9,
        fmtTIFRAW = 8,
        fmtNEF = 7,
        fmtCR2 = 6,
        fmtDNG = 5,
        fmtDNGInput = 4,
        fmtTIFF = 3,
        fmtTHM = 2,
        fmtJPEG = 1,
        fmtUnknown = 0
    }
    /// <summary>
    /// This opaque native value occupies 16 bytes, twice its declared 8-byte field, because
    /// StructLayout Size sets its size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct EngineDelegate
    {
        // Fields
        private long nativeData;
    }
    public enum StringPresetID : int
    {
        /// <summary>
        /// The preset range runs from First (0, shared with Daylight) up to Last (15), one past
        /// Underwater at 14.
        /// </summary>
        WB_LastStringPresetID = 15,
        WB_Underwater = 14,
        WB_WarmWhiteFluo = 13,
        WB_SodiumLampFluo = 12,
        WB_MercuryLampFluo = 11,
        WB_CoolWhiteFluo = 10,
        WB_WhiteFluo = 9,
        WB_DayWhiteFluo = 8,
        WB_DaylightFluo = 7,
        WB_ManualTemp = 6,
        WB_Shade = 5,
        WB_Flash = 4,
        WB_Fluo = 3,
        WB_Tungstene = 2,
        WB_Cloudy = 1,
        WB_Daylight = 0,
        WB_FirstStringPresetID = 0,
        /// <summary>
        /// Unknown and AsShot lie below the preset range at -1 and -2, so a First..Last range test
        /// rejects both.
        /// </summary>
        WB_Unknown = -1,
        WB_AsShot = -2
    }
}
