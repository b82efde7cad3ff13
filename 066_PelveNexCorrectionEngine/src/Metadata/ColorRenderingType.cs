/*
 * Identifies color renderings in numbered ranges: body renderings from 1, scene renderings from
 * 1000 split into slide, negative, cross-processed and black-and-white sub-ranges, built-in ICC
 * renderings from 2000, ICC file and custom renderings from 3000, and 3D LUT renderings from 3012.
 * Every value is explicit, so reordering lines changes nothing, but a new member needs a number
 * chosen by hand. The body range and the four scene sub-ranges each have a First name sharing its
 * value with the first real member, and a Last name one past the final member, so membership reads
 * First <= v < Last. Where two names share one value, Enum.ToString may return either name.
 */
namespace PelveNex.CorrectionEngine.Metadata
{
    public enum ColorRenderingType
    {
        /// <summary>
        /// Sits below every range, so no First &lt;= v &lt; Last check accepts it; it stays
        /// distinct from RenderingOriginal at 0.
        /// </summary>
        RenderingUndef = -1,

        // Miscellaneous.
        RenderingOriginal = 0,

        // Rendering by body.

        RenderingFirstBody = 1,
        /// <summary>
        /// Shares 1 with RenderingFirstBody, so the body range begins at this neutral rendering.
        /// </summary>
        RenderingNeutral = 1,
        RenderingFidelity = 2,
        RenderingCanon1DMk2 = 3,
        RenderingCanon1DMk2N = 4,
        RenderingCanon350D = 5,
        RenderingKonica5D = 6,
        RenderingNikonD70 = 7,
        RenderingNikonD2X = 8,
        RenderingNikonD200 = 9,
        RenderingSonyA100 = 10,
        RenderingCanon400D = 11,
        RenderingNikonD80 = 12,
        RenderingNikonD40 = 13,
        RenderingCanon1DsMk2 = 14,
        RenderingFujiS3 = 15,
        RenderingPentaxK10D = 16,
        RenderingFujiS5 = 17,
        RenderingCanon1DMk3 = 18,
        RenderingCanon1Ds = 19,
        RenderingCanon40D = 20,
        RenderingNikonD300 = 21,
        RenderingNikonD3 = 22,
        RenderingSamsungGX20 = 23,
        RenderingCanon450D = 24,
        RenderingPentaxK20D = 25,
        RenderingSonyA700 = 26,
        RenderingSonyA350 = 27,
        RenderingCanon1000D = 28,
        RenderingNikonD3Neutre = 29,
        RenderingLandeZaNeutre = 30,
        RenderingCanon50DNeutre=31,
        RenderingCanon50D = 32,
        RenderingNikonD90= 33,
        RenderingCanon5DMk2 = 34,
        RenderingSonyA900 = 35,
        RenderingNikonD3X = 36,
        RenderingPentaxKm = 37,
        RenderingOlympusE3 = 38,
        RenderingOlympusE450 = 39 ,
        RenderingLandeZaNeutre50 = 40,
        RenderingNikonD7000 = 41 ,
        RenderingNikonD4 = 42,
        RenderingPentaxK5II = 43,
        RenderingSonyA99 = 44,
        RenderingLeicaM9 = 45,
        RenderingCanon6D = 46,
        RenderingLeicaM = 47,
        RenderingSamsungNX200 = 48,
        RenderingSamsungNX11 = 49,
        RenderingSamsungNX20 = 50,
        RenderingPentaxK3 = 51,
        RenderingOlympusEM1 = 52,
        RenderingNikonD4S = 53,
        RenderingSamsungNX30 = 54,
		RenderingDxOONE = 55,
	    RenderingPentax645Z = 56,
        RenderingLeicaSL = 57,
        RenderingNikonD5 = 58,
        /// <summary>
        /// One past RenderingNikonD5 at 58; a new body rendering would take 59, and this marker
        /// must then be moved to 60 by hand since values here are explicit.
        /// </summary>
        RenderingLastBody = 59,

        // Scene rendering. 1000-1499
        RenderingFirstArg = 1000,
        /// <summary>
        /// Shares 1000 with RenderingFirstArg, the start of the slide sub-range.
        /// </summary>
        RenderingAstia = 1000,
        RenderingProvia = 1001,
        RenderingVelvia = 1002,
        RenderingEkta100VS = 1003,
        RenderingKod64 = 1004,
        RenderingFujiAstia100 = 1005,
        RenderingFujiProvia100 = 1006,
        RenderingFujiVelvia50 = 1007,
        RenderingKodakEkta100VS = 1008,
        RenderingKodakEkta64T = 1009,
        RenderingKodakKodachrome25 = 1010,
        RenderingKodakKodachrome64 = 1011,
        RenderingKodakKodachrome200 = 1012,
        RenderingKodakE100GXEktachrome100 = 1013,
        RenderingKodakEliteExtraColour100 = 1014,
        RenderingKodakElitechrome400 = 1015,
        RenderingKodakElitechrome200 = 1016,
        RenderingFujiProvia400F = 1017,
        RenderingPolaroid669 = 1018,
        RenderingPolaroid690 = 1019,
        RenderingFujiFP100c = 1020,
        RenderingFujiProvia400XRXP = 1021,
        RenderingKodakEIR = 1022,
        RenderingPolaroidPolachrome = 1023,
        RenderingAgfaPrecisa100 = 1024,
        RenderingFujiSensia100 = 1025,
        RenderingLomoXProSlide200 = 1026,
        RenderingFujiInstax210 = 1027,
        RenderingImpossiblePX600SilverShade = 1028,
        /// <summary>
        /// One past RenderingImpossiblePX600SilverShade at 1028, closing the slide sub-range well
        /// before the negative one at 1250.
        /// </summary>
        RenderingLastArg = 1029,

        // RenderingScene negatif. 1250-1499
        RenderingFirstArgNegative = 1250,
        /// <summary>
        /// Shares 1250 with RenderingFirstArgNegative.
        /// </summary>
        RenderingFujiSuperiaHG1600 = 1250,
        RenderingFujiSuperiaReala100 = 1251,
        RenderingFujiSuperiaXtra800 = 1252,
        RenderingKodakPortra160NC = 1253,
        RenderingKodakPortra160VC = 1254,
        RenderingKodakEliteColor200 = 1255,
        RenderingKodakEliteColor400 = 1256,
        RenderingAgfaUltraColor100 = 1257,
        RenderingFujiSuperia200 = 1258,
        RenderingAgfaVista200 = 1259,
        RenderingLomoRedScale100 = 1260,
        RenderingKodakEktar100 = 1261,
        RenderingFujiPro400H = 1262,
        RenderingKodakPortra400 = 1263,
        RenderingAdoxColorImplosion = 1264,
        RenderingFujiSuperiaXtra400 = 1265,
        /// <summary>
        /// Negative sub-range end, one past RenderingFujiSuperiaXtra400 at 1265.
        /// </summary>
        RenderingLastArgNegative = 1266,

        // Scene Cross-Processing 1500-1749
        RenderingFirstArgCrossProcessed = 1500,
        /// <summary>
        /// Shares 1500 with RenderingFirstArgCrossProcessed; this sub-range holds only 1500 and
        /// 1501.
        /// </summary>
        RenderingKodakElite100C41 = 1500,
        RenderingFujiSuperia200E6 = 1501,
        RenderingLastArgCrossProcessed = 1502,

        // Scene BW 1750-1999
        RenderingFirstArgBW = 1750,
        /// <summary>
        /// Shares 1750 with RenderingFirstArgBW.
        /// </summary>
        RenderingFujiNeopanAcros100 = 1750,
        RenderingIllfordDelta400 = 1751,
        RenderingIllfordHP5Plus400 = 1752,
        RenderingIllfordPanFPlus50 = 1753,
        RenderingIllfordXP2 = 1754,
        RenderingKodakBW400CN = 1755,
        RenderingKodakTriX400 = 1756,
        RenderingKodakTMax3200 = 1757,
        RenderingIllfordHPS800 = 1758,
        RenderingIlfordDelta3200 = 1759,
        RenderingKodakTmax100 = 1760,
        RenderingKodakTmax400 = 1761,
        RenderingIlfordFP4Plus125 = 1762,
        RenderingFujiNeopan1600 = 1763,
        RenderingPolaroid664 = 1764,
        RenderingPolaroid667 = 1765,
        RenderingPolaroid672 = 1766,
        RenderingKodakHIE = 1767,
        RenderingRolleiIR400 = 1768,
        RenderingAgfaAPX25 = 1769,
        RenderingKodakHIEFiltre = 1770,
        RenderingIlfordDelta100 = 1771,
        RenderingRollei100Tonal = 1772,
        RenderingRolleiRetro80S = 1773,
        RenderingRolleiOrtho25 = 1774,
        RenderingAgfaAPX100 = 1775,
        RenderingAgfaScala200x = 1776,
        RenderingIlfordPan100 = 1777,
        RenderingIlfordPan400 = 1778,
        RenderingFomaPan100 = 1779,
        RenderingFomaPan200Creative = 1780,
        RenderingFomaPan400 = 1781,
        RenderingFomaPan100R = 1782,
        RenderingAdoxCMS20 = 1783,
        RenderingAdoxSilvermax21 = 1784,
        RenderingAdoxCHS100II = 1785,
        RenderingBerggerBRF400Plus = 1786,
        RenderingFujiNeopan400 = 1787,
        /// <summary>
        /// Black-and-white end, one past RenderingFujiNeopan400 at 1787.
        /// </summary>
        RenderingLastArgBW = 1788,

        // ICC 2000 and +
        RenderingICCRawLin = 2000,
        RenderingICCRawFid = 2001,
        /// <summary>
        /// One past RenderingICCRawFid, so the built-in ICC renderings are 2000 and 2001.
        /// </summary>
        RenderingICCLast = 2002,

        // ICC Files 3000 and +
        RenderingICCFileBase = 3000,
        RenderingICCFileFirst = 3001,
        RenderingICCFileLast = 3006,
        RenderingICCUserSelectCustom = 3007,
        RenderingICCUserLast = 3008,
        RenderingRGBCustomBody = 3009,
        RenderingCustomFilm = 3010,
        RenderingCustomBody = 3011,

        //  3D LUT
        Rendering3DLUTBegining = 3012,

        /// <summary>
        /// The only value strictly between Rendering3DLUTBegining at 3012 and Rendering3DLUTEnding
        /// at 3014, so a check exclusive at both ends matches it alone.
        /// </summary>
        RenderingLandeZaNeutre2013 = 3013,

        Rendering3DLUTEnding = 3014
    }


}
