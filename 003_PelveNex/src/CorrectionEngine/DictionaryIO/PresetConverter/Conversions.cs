/*
 * Translates preset settings between two layouts. One is a flat v5 property store addressed by
 * dotted names such as "Distortion.Type"; the other is a v6 nested dictionary of named containers
 * such as "Distortion", holding keys like "Type" and "Intensity". Enum-like settings go through
 * per-setting tables that map a v5 integer or float code to a v6 value: read forward by key, with
 * missing codes logged and clamped, and backward by a linear search over the values. Compound
 * settings have V5toV6 methods that read the property source and overwrite entries in an existing
 * v6 container, and V6toV5 methods that write or remove properties in a temporary property source.
 * Most V5toV6 methods change nothing unless the target container, and often the specific key,
 * already exists, so they update a pre-built v6 dictionary rather than create one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.OpticsLab;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.PropertySources;

namespace PelveNex.CorrectionEngine.DictionaryIO.PresetConverter
{
    /// <summary>
    /// Static helper with no fields: each table method builds a new table per call, and the V5toV6
    /// and V6toV5 methods only touch the dictionaries and property sources passed to them.
    /// </summary>
    public static class Conversions
    {
        /// <summary>
        /// Keys 0 to 2 name fixed profiles and key 3 holds the incoming value's own text. In the
        /// v6-to-v5 direction, a name that is not one of the three fixed ones therefore matches key
        /// 3 itself: "sRGB" gives 1 and a profile file name gives 3. A null input leaves key 3 as
        /// an empty string, which a null search cannot match, so the fallback below returns 3.
        /// </summary>
        public static object ICCProfileConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            string displayName = string.Empty;
            if (inValue != null)
            {
                displayName = inValue.ToString();
            }

            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "Original");
            dict.Add(1, "sRGB");
            dict.Add(2, "AdobeRGB");
            dict.Add(3, displayName);
            if (convertV5toV6)
            {
                // A missing code is logged and moved to the lowest or highest key before indexing,
                // so dict[key] always finds an entry in these string tables.
                long key = CheckDictionaryOutOfBoundsIntKey("ICCProfile", dict, inValue);
                ret = dict[key];
            }
            else
            {
                // The cast needs a string or null input; the result is a boxed nullable int, null
                // when no table value matches.
                ret = FindKeyByStringValue(dict, (string)inValue);

                if (ret == null)
                    ret = 3;
            }
            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Maps size units 0, 1 and 2 to "px", "cm" and "in". For example, a v5 code 5 is clamped
        /// to 2 and becomes "in", while an unknown v6 unit string converts back to null.
        /// </summary>
        public static object ImageSizeUnitConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            // Use strings to be cross platform

            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "px");
            dict.Add(1, "cm");
            dict.Add(2, "in");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("ImageSizeUnit", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Film formats on codes 0 to 3; a v5 code above 3 reads as "Manual" and a negative one as
        /// "24x36".
        /// </summary>
        public static object FilmFormatConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "24x36");
            dict.Add(1, "Medium");
            dict.Add(2, "Large");
            dict.Add(3, "Manual");
            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("FilmFormat", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Codes 2 and 3 both map to "Parallel" and code 0 maps to an empty string. Converting back
        /// therefore yields only one of the two Parallel codes, whichever the search meets first,
        /// and an empty string returns 0.
        /// </summary>
        public static object KeystoningModeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "");
            dict.Add(1, "Rectangle");
            dict.Add(2, "Parallel");
            dict.Add(3, "Parallel");
            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("KeystoningMode", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Three automatic lighting strengths on codes 0 to 2; a code above 2 is clamped to
        /// "Strong".
        /// </summary>
        public static object LightingAutoModeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "Slight");
            dict.Add(1, "Medium");
            dict.Add(2, "Strong");
            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("LightingAutoMode", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Besides codes 0 to 3, UInt32.MaxValue is a second key for "Auto", which
        /// DistortionTypeV5toV6Conversion passes for the automatic-type marker. Being the largest
        /// key, it is also where any v5 code above 3 is clamped, so 7 becomes "Auto".
        /// </summary>
        public static object DistortionTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "Auto");
            dict.Add(1, "Fisheye");
            dict.Add(2, "Barrel");
            dict.Add(3, "Pincushion");
            dict.Add(UInt32.MaxValue, "Auto");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("DistortionType", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Code 0 and UInt32.MaxValue both mean "Auto" and 1 means "Manual". A v5 code such as 5 is
        /// clamped to the largest key and so also reads as "Auto".
        /// </summary>
        public static object VignettingTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "Auto");
            dict.Add(1, "Manual");
            dict.Add(UInt32.MaxValue, "Auto");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("VignettingType", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Twenty-one filter names on the contiguous codes 0 to 20; a code above 20 is clamped to
        /// 20 ("Yellow") and a negative one to 0 ("Original").
        /// </summary>
        public static object ColorFilterModeTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "Original");
            dict.Add(1, "Blue");
            dict.Add(2, "Mauve");
            dict.Add(3, "LightGrey");
            dict.Add(4, "Cyan");
            dict.Add(5, "Orange");
            dict.Add(6, "Grey");
            dict.Add(7, "BrightCyan");
            dict.Add(8, "Green");
            dict.Add(9, "PurplishBlue");
            dict.Add(10, "Purple");
            dict.Add(11, "WarmTone");
            dict.Add(12, "BrightOrange");
            dict.Add(13, "LightOrange");
            dict.Add(14, "DarkOrange");
            dict.Add(15, "Red");
            dict.Add(16, "Brown");
            dict.Add(17, "Pink");
            dict.Add(18, "CoolTone");
            dict.Add(19, "Magenta");
            dict.Add(20, "Yellow");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("ColorFilterMode", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Codes 2 and 3 both read as "Sepia", and there is no code 9. With the clamping in
        /// CheckDictionaryOutOfBoundsIntKey, a v5 code of 9 becomes 10 ("Manual").
        /// ColorModeStyleV5toV6Conversion uses this table to derive the v6 colour style.
        /// </summary>
        public static object BWSepiaTransformsConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "None");
            dict.Add(1, "BlackAndWhite");
            dict.Add(2, "Sepia");
            dict.Add(3, "Sepia");
            dict.Add(4, "Iron");
            dict.Add(5, "Gold");
            dict.Add(6, "Selenium");
            dict.Add(7, "SepiaTerra");
            dict.Add(8, "SepiaGold");
            dict.Add(10, "Manual");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("BWSepiaTransforms", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Three nature modes on codes 0 to 2; ColorModeStyleV5toV6Conversion lets any result other
        /// than "Original" decide the v6 style.
        /// </summary>
        public static object ColorNatureModeTypeConverter(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "Original");
            dict.Add(1, "Portrait");
            dict.Add(2, "Landscape");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("ColorNatureMode", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Unlike the string tables, codes map to saturation amounts: 0, 100, 50, -25 and -50 for
        /// codes 0 to 4. The reverse direction converts the input with Convert.ToSingle and needs
        /// an exact float match, so 50 returns 2 while 25 returns null.
        /// </summary>
        public static object ColorSaturationModeTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, float> dict = new Dictionary<long, float>();
            dict.Add(0, (float)0.0);
            dict.Add(1, (float)100.0);
            dict.Add(2, (float)50.0);
            dict.Add(3, (float)-25.0);
            dict.Add(4, (float)-50.0);

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("ColorSaturationModeType", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByFloatValue(dict, Convert.ToSingle(inValue));
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Same shape as the saturation table, with amounts 0, 100, 50, -50 and -100. For example,
        /// a v6 contrast of -100 converts back to code 4, and a v5 code 9 is clamped to 4 and reads
        /// as -100.
        /// </summary>
        public static object ColorContrastModeTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, float> dict = new Dictionary<long, float>();
            dict.Add(0, (float)0.0);
            dict.Add(1, (float)100.0);
            dict.Add(2, (float)50.0);
            dict.Add(3, (float)-50.0);
            dict.Add(4, (float)-100.0);

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("ColorContrastModeType", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByFloatValue(dict, Convert.ToSingle(inValue));
            }

            dict.Clear();
            dict = null;
            return ret;
        }


        /// <summary>
        /// Rendering codes sit in separate bands starting at 0, 1000, 1250, 1500, 1750, 2000 and
        /// 3000, with -1 for an undefined rendering. CheckDictionaryOutOfBoundsIntKey sends any
        /// missing code that is not below the smallest key to the largest key. So a code in a gap,
        /// such as 42 or 1100, becomes 3007 ("ICCUserSelectCustom"), while -5 becomes -1 ("Undef").
        /// </summary>
        public static object ColorRenderingTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(-1, "Undef");
            dict.Add(0, "Original");
            dict.Add(1, "Neutral");
            dict.Add(2, "Fidelity");
            dict.Add(3, "Canon1DMk2");
            dict.Add(4, "Canon1DMk2N");
            dict.Add(5, "Canon350D");
            dict.Add(6, "Konica5D");
            dict.Add(7, "NikonD70");
            dict.Add(8, "NikonD2X");
            dict.Add(9, "NikonD200");
            dict.Add(10, "SonyA100");
            dict.Add(11, "Canon400D");
            dict.Add(12, "NikonD80");
            dict.Add(13, "NikonD40");
            dict.Add(14, "Canon1DsMk2");
            dict.Add(15, "FujiS3");
            dict.Add(16, "PentaxK10D");
            dict.Add(17, "FujiS5");
            dict.Add(18, "Canon1DMk3");
            dict.Add(19, "Canon1Ds");
            dict.Add(20, "Canon40D");
            dict.Add(21, "NikonD300");
            dict.Add(22, "NikonD3");
            dict.Add(23, "SamsungGX20");
            dict.Add(24, "Canon450D");
            dict.Add(25, "PentaxK20D");
            dict.Add(26, "SonyA700");
            dict.Add(27, "SonyA350");
            dict.Add(28, "Canon1000D");
            dict.Add(29, "NikonD3Neutre");
            dict.Add(30, "LandeZaNeutre");
            dict.Add(31, "Canon50DNeutre");
            dict.Add(32, "Canon50D");
            dict.Add(33, "NikonD90");
            dict.Add(34, "Canon5DMk2");
            dict.Add(35, "SonyA900");
            dict.Add(36, "NikonD3X");
            dict.Add(37, "PentaxKm");
            dict.Add(38, "OlympusE3");
            dict.Add(39, "OlympusE450");
            dict.Add(40, "LandeZaNeutre50");
            dict.Add(41, "NikonD7000");

            //0x03E8 (1000)
            dict.Add(1000, "Astia");
            dict.Add(1001, "Provia");
            dict.Add(1002, "Velvia");
            dict.Add(1003, "Ekta100VS");
            dict.Add(1004, "Kod64");
            dict.Add(1005, "FujiAstia100");
            dict.Add(1006, "FujiProvia100");
            dict.Add(1007, "FujiVelvia50");
            dict.Add(1008, "KodakEkta100VS");
            dict.Add(1009, "KodakEkta64T");
            dict.Add(1010, "KodakKodachrome25");
            dict.Add(1011, "KodakKodachrome64");
            dict.Add(1012, "KodakKodachrome200");
            dict.Add(1013, "KodakE100GXEktachrome100");
            dict.Add(1014, "KodakEliteExtraColour100");
            dict.Add(1015, "KodakElitechrome400");
            dict.Add(1016, "KodakElitechrome200");
            dict.Add(1017, "FujiProvia400F");
            dict.Add(1018, "Polaroid669");
            dict.Add(1019, "Polaroid690");
            dict.Add(1020, "FujiFP100c");
            dict.Add(1021, "FujiProvia400XRXP");
            dict.Add(1022, "KodakEIR");
            dict.Add(1023, "PolaroidPolachrome");
            dict.Add(1024, "AgfaPrecisa100");
            dict.Add(1025, "FujiSensia100");
            dict.Add(1026, "LomoXProSlide200");

            //0x04E2 (1250)
            dict.Add(1250, "FujiSuperiaHG1600");
            dict.Add(1251, "FujiSuperiaReala100");
            dict.Add(1252, "FujiSuperiaXtra800");
            dict.Add(1253, "KodakPortra160NC");
            dict.Add(1254, "KodakPortra160VC");
            dict.Add(1255, "KodakEliteColor200");
            dict.Add(1256, "KodakEliteColor400");
            dict.Add(1257, "AgfaUltraColor100");
            dict.Add(1258, "FujiSuperia200");
            dict.Add(1259, "AgfaVista200");
            dict.Add(1260, "LomoRedScale100");

            //0x05DC (1500)
            dict.Add(1500, "KodakElite100C41");
            dict.Add(1501, "FujiSuperia200E6");

            //0x06D6 (1750)
            dict.Add(1750, "FujiNeopanAcros100");
            dict.Add(1751, "IllfordDelta400");
            dict.Add(1752, "IllfordHP5Plus400");
            dict.Add(1753, "IllfordPanFPlus50");
            dict.Add(1754, "IllfordXP2");
            dict.Add(1755, "KodakBW400CN");
            dict.Add(1756, "KodakTriX400");
            dict.Add(1757, "KodakTMax3200");
            dict.Add(1758, "IllfordHPS800");
            dict.Add(1759, "IlfordDelta3200");
            dict.Add(1760, "KodakTmax100");
            dict.Add(1761, "KodakTmax400");
            dict.Add(1762, "IlfordFP4Plus125");
            dict.Add(1763, "FujiNeopan1600");
            dict.Add(1764, "Polaroid664");
            dict.Add(1765, "Polaroid667");
            dict.Add(1766, "Polaroid672");
            dict.Add(1767, "KodakHIE");
            dict.Add(1768, "RolleiIR400");
            dict.Add(1769, "AgfaAPX25");
            dict.Add(1770, "KodakHIEFiltre");
            dict.Add(1771, "IlfordDelta100");
            dict.Add(1772, "Rollei100Tonal");
            dict.Add(1773, "RolleiRetro80S");
            dict.Add(1774, "RolleiOrtho25");
            dict.Add(1775, "AgfaAPX100");

            //0x07D0 (2000) ICCRawLin,ICCRawFid
            dict.Add(2000, "ICCRawLin");
            dict.Add(2001, "ICCRawFid");

            //0x0BB8 (3000) UserSelectCustom and ICC file base
            dict.Add(3000, "ICCFileBase");
            // Only 3000 and 3007 are keys in this band, so codes 3001 to 3006 are treated as
            // missing and clamped to 3007.
            dict.Add(3007, "ICCUserSelectCustom");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("ColorRenderingType", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// White-balance presets, with negative codes -2 for "AsShot" and -1 for "Unknown". The
        /// reverse lookup casts each key to int, which keeps these negatives intact, so "AsShot"
        /// returns -2. Missing codes are logged under the name "RawWhiteBalancePreset".
        /// </summary>
        public static object StringPresetIDConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(-2, "AsShot");
            dict.Add(-1, "Unknown");
            dict.Add(0, "Daylight");
            dict.Add(1, "Cloudy");
            dict.Add(2, "Tungsten");
            dict.Add(3, "Fluo");
            dict.Add(4, "Flash");
            dict.Add(5, "Shade");
            dict.Add(6, "ManualTemp");
            dict.Add(7, "DaylightFluo");
            dict.Add(8, "DayWhiteFluo");
            dict.Add(9, "WhiteFluo");
            dict.Add(10, "CoolWhiteFluo");
            dict.Add(11, "MercuryLampFluo");
            dict.Add(12, "SodiumLampFluo");
            dict.Add(13, "WarmWhiteFluo");
            dict.Add(14, "Underwater");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("RawWhiteBalancePreset", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }


        /// <summary>
        /// Automatic exposure modes on codes 0 to 4; a v5 code above 4 is clamped to
        /// "CenterWeightedMetering".
        /// </summary>
        public static object ExposureAutoModeTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add(0, "None");
            dict.Add(1, "SlightHighlightRecovery");
            dict.Add(2, "MediumHighlightRecovery");
            dict.Add(3, "StrongHighlightRecovery");
            dict.Add(4, "CenterWeightedMetering");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("ExposureAutoMode", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);
            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Keys come from the AnamorphosisType enum values rather than literals, so the table
        /// follows whatever numbers that enum assigns to Spherical and Cylindrical.
        /// </summary>
        public static object AnamorphosisTypeConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            Dictionary<long, string> dict = new Dictionary<long, string>();
            dict.Add((long)AnamorphosisType.Spherical, "Spherical");
            dict.Add((long)AnamorphosisType.Cylindrical, "Cylindrical");

            if (convertV5toV6)
            {
                long key = CheckDictionaryOutOfBoundsIntKey("AnamorphosisType", dict, inValue);
                ret = dict[key];
            }
            else
            {
                ret = FindKeyByStringValue(dict, (string)inValue);

            }

            dict.Clear();
            dict = null;
            return ret;
        }

        /// <summary>
        /// Turns a v5 rational into a float by dividing numerator by denominator, so 3/2 gives
        /// 1.5f. A zero denominator gives 0f instead of dividing, and an input that is neither
        /// rational type falls through to the final 0f. When convertV5toV6 is false, the method
        /// throws ArgumentException without reading the input.
        /// </summary>
        public static object RationalNumberConversion(Object inValue, Object ret, Boolean convertV5toV6)
        {
            if (convertV5toV6)
            {
                if (inValue is UnsignedRational)
                {
                    if (((UnsignedRational)inValue).Denominator == 0)
                        return 0.0f;
                    else
                    {
                        // Both operands are converted to decimal and divided there; only the final
                        // cast rounds the quotient to float.
                        decimal numerator = Convert.ToDecimal(((UnsignedRational)inValue).Numerator);
                        decimal denominator = Convert.ToDecimal(((UnsignedRational)inValue).Denominator);
                        return (float)(numerator / denominator);
                    }
                }
                else if (inValue is SignedRational)
                {
                    if (((SignedRational)inValue).Denominator == 0)
                        return 0.0f;
                    else
                    {
                        decimal numerator = Convert.ToDecimal(((SignedRational)inValue).Numerator);
                        decimal denominator = Convert.ToDecimal(((SignedRational)inValue).Denominator);
                        return (float)(numerator / denominator);
                    }

                }
            }
            else
            {
                throw new ArgumentException("Preset convertion v7 to v6 or v6 to v5 not implemented");
            }
            return 0f;
        }

        /// <summary>
        /// Maps v5 rotation codes to v6 ones with 1 and 3 swapped and 0 and 2 unchanged, so v5 1
        /// gives 3 and v5 3 gives 1. The reverse direction searches for the key whose value
        /// matches, which applies the same swap back. Unlike the other table methods it has no ret
        /// parameter; it returns a boxed int, or null when a reverse value is not 0 to 3.
        /// </summary>
        public static Object RotationConversion(Object inValue, Boolean convertV5toV6)
        {
            Dictionary<long, int> dict = new Dictionary<long, int>
            {
                { 0, 0 }, 
                { 1, 3 }, 
                { 2, 2 }, 
                { 3, 1 }, 
            };

            return convertV5toV6?dict[CheckDictionaryOutOfBoundsIntKey("Rotation", dict, inValue)]
                : FindKeyByIntValue(dict, Convert.ToInt32(inValue));
        }

        /// <summary>
        /// Copies one v5 active flag into both v6 white-balance containers. Nothing happens unless
        /// at least one of "WhiteBalanceRGB" and "WhiteBalanceRaw" exists and at least one existing
        /// container already has an "Active" key. Once that holds, a missing container is created
        /// empty and both containers end up with "Active" set to inWhitebalanceActive.
        /// </summary>
        public static void WhiteBalanceActiveV5toV6Conversion(Dictionary<string, Object> myTempDictionary, Boolean inWhitebalanceActive)
        {
            bool containsContainerWhitebalanceRGB = myTempDictionary.ContainsKey("WhiteBalanceRGB");
            bool containsContainerWhitebalanceRaw = myTempDictionary.ContainsKey("WhiteBalanceRaw");

            if (!containsContainerWhitebalanceRGB && !containsContainerWhitebalanceRaw)
                return;

            bool containersSubContainertWhitebalanceRGB = false;
            bool containersSubContainertWhitebalanceRaw = false;
            // The casts require each container value to be a Dictionary<string, Object>.
            if (containsContainerWhitebalanceRGB)
                containersSubContainertWhitebalanceRGB = ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"]).ContainsKey("Active");
            if (containsContainerWhitebalanceRaw)
                containersSubContainertWhitebalanceRaw = ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRaw"]).ContainsKey("Active");
            if (!containersSubContainertWhitebalanceRGB && !containersSubContainertWhitebalanceRaw)
                return;

            // The container is added before the flag is written so that the lookups by name below
            // find it.
            if (!containsContainerWhitebalanceRGB)
            {
                myTempDictionary.Add("WhiteBalanceRGB", new Dictionary<string, Object>());
            }

            // The indexer is used when the key already exists and Add otherwise, because Add
            // throws on a key that is already present.
            if (containersSubContainertWhitebalanceRGB)
            {
                ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"])["Active"] = inWhitebalanceActive;
            }
            else
            {
                ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"]).Add("Active", inWhitebalanceActive);
            }

            if (!containsContainerWhitebalanceRaw)
            {
                myTempDictionary.Add("WhiteBalanceRaw", new Dictionary<string, Object>());
            }

            if (containersSubContainertWhitebalanceRaw)
            {
                ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRaw"])["Active"] = inWhitebalanceActive;
            }
            else
            {
                ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRaw"]).Add("Active", inWhitebalanceActive);
            }
        }


        /// <summary>
        /// Rebuilds the v6 Distortion entries "Type", "Intensity" and possibly "TypeAuto" from the
        /// v5 correction type, manual type and strength properties. A null correction type counts
        /// as Auto. A manual correction reads the v5 type code; UInt32.MaxValue marks an automatic
        /// type and also sets TypeAuto; any other correction type is treated as code 0.
        /// </summary>
        public static void DistortionTypeV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("Distortion"))
                return;

            long v5CorrectionType = propertySource["Distortion.CorrectionType"].Value.ToObject() ==
                null
            ? (long)DistortionType.Auto
            : Convert.ToInt64(propertySource["Distortion.CorrectionType"].Value.ToObject());

            string distortionType = string.Empty;
            long v5Type;

            // For example, CorrectionType Manual with Distortion.Type 2 yields Type "Barrel" with
            // Intensity from Distortion.ManualStrength.Barrel. A correction type that is neither
            // Manual nor UInt32.MaxValue yields Type "Auto" with Intensity from
            // Distortion.Strength.
            if (v5CorrectionType == (int)DistortionType.Manual)
                v5Type = Convert.ToInt32(propertySource["Distortion.Type"].Value.ToObject());
            else if (v5CorrectionType == UInt32.MaxValue)
            {
                ((Dictionary<string, Object>)myTempDictionary["Distortion"])["TypeAuto"] = true;
                v5Type = UInt32.MaxValue;
            }
            else
                v5Type = 0;

            // Reuses the distortion table in the forward direction. Both 0 and UInt32.MaxValue
            // come back as "Auto", and a manual code outside the table is clamped as that table
            // does.
            distortionType = (string)DistortionTypeConversion(v5Type, null, true);
            ((Dictionary<string, Object>)myTempDictionary["Distortion"])["Type"] = distortionType;

            // Only code 0 takes the Distortion.Strength branch. UInt32.MaxValue enters this
            // branch, matches no case, and so keeps an existing Intensity or the 0 added just
            // below.
            if (v5Type != 0) // not auto
            {
                // A default is added first so that Intensity exists even for codes the switch
                // below does not handle.
                if (!((Dictionary<string, Object>)myTempDictionary["Distortion"]).ContainsKey("Intensity"))
                    ((Dictionary<string, Object>)myTempDictionary["Distortion"]).Add("Intensity", (float)0.0);

                switch (v5Type)
                {
                    default:
                        break;
                    case 1: // Fisheye
                        ((Dictionary<string, Object>)myTempDictionary["Distortion"])["Intensity"] = Convert.ToSingle(propertySource["Distortion.ManualStrength.Fisheye"].Value.ToObject());
                        break;
                    case 2: // Barrel
                        ((Dictionary<string, Object>)myTempDictionary["Distortion"])["Intensity"] = Convert.ToSingle(propertySource["Distortion.ManualStrength.Barrel"].Value.ToObject());
                        break;
                    case 3: // Pincushion
                        ((Dictionary<string, Object>)myTempDictionary["Distortion"])["Intensity"] = Convert.ToSingle(propertySource["Distortion.ManualStrength.Pincushion"].Value.ToObject());

                        break;
                }
            }
            else
            {
                ((Dictionary<string, Object>)myTempDictionary["Distortion"])["Intensity"] = Convert.ToSingle(propertySource["Distortion.Strength"].Value.ToObject());
            }

        }

        /// <summary>
        /// Encodes the v5 fixed-ratio flag and ratio into the single v6 Crop "Ratio" value. A fixed
        /// ratio becomes its float quotient (4/3 becomes about 1.333), a fixed ratio that converts
        /// to zero or less becomes 0, and an unfixed ratio becomes -1. Nothing is written when the
        /// Crop container or its Ratio key is missing or the v5 flag is null.
        /// </summary>
        public static void CropRatioFixedV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("Crop"))
                return;

            if (!((Dictionary<string, Object>)myTempDictionary["Crop"]).ContainsKey("Ratio"))
                return;

            Object v5Active = propertySource["Crop.CropRatioFixed"].Value.ToObject();
            if (v5Active == null)
                return;

            if (Convert.ToBoolean(v5Active))
            {
                float ratio = 0;
                // RationalNumberConversion returns 0 for a zero denominator or a non-rational
                // value, which then lands in the 0 branch below.
                ratio = Convert.ToSingle(RationalNumberConversion(
                    propertySource["Crop.Ratio"].Value.ToObject(), ratio, true));
                if (ratio <= 0)
                    // we must have crop ratio is not fixed  floating point 4:3
                    ((Dictionary<string, Object>)myTempDictionary["Crop"])["Ratio"] = (float)0.0;
                else
                    ((Dictionary<string, Object>)myTempDictionary["Crop"])["Ratio"] = ratio;
            }
            else
                // we must have crop ratio is not fixed floating not signaled 8:7
                ((Dictionary<string, Object>)myTempDictionary["Crop"])["Ratio"] = (float)(-1);
        }

        /// <summary>
        /// Picks the v6 Vignetting Intensity from one of two v5 properties depending on the
        /// vignetting type. The table maps 1 to "Manual", which reads Vignetting.Corner; 0,
        /// UInt32.MaxValue and any clamped code read as "Auto" and use Vignetting.Strength. A v5
        /// type of UInt32.MaxValue also sets TypeAuto to true.
        /// </summary>
        public static void VignettingCornerV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("Vignetting"))
                return;

            long v5Type = Convert.ToInt64(propertySource["Vignetting.Type"].Value.ToObject());
            if (v5Type == UInt32.MaxValue)
            {
                ((Dictionary<string, Object>)myTempDictionary["Vignetting"])["TypeAuto"] = true;
            }

            string vignettingType = string.Empty;
            // The table returns an object; if it is not a string, vignettingType stays empty and
            // the Strength branch is taken.
            Object tmpString = VignettingTypeConversion(v5Type, null, true);
            if (tmpString is String)
                vignettingType = tmpString.ToString();


            float intensity = 0;
            if (vignettingType == "Manual")
                intensity = Convert.ToSingle(propertySource["Vignetting.Corner"].Value.ToObject());
            else
                intensity = Convert.ToSingle(propertySource["Vignetting.Strength"].Value.ToObject());

            ((Dictionary<string, Object>)myTempDictionary["Vignetting"])["Intensity"] = intensity;


        }

        /// <summary>
        /// Replaces the v6 ColorRendering Type with the name the rendering table gives for the v5
        /// Color.Rendering code, but only when that Type key already exists. Codes outside the
        /// table are clamped there, so 1100 becomes "ICCUserSelectCustom".
        /// </summary>
        public static void ColorCustomModeV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("ColorRendering"))
                return;

            if (!((Dictionary<string, Object>)myTempDictionary["ColorRendering"]).ContainsKey("Type"))
                return;

            // Convert.ToInt16 narrows the code first and throws OverflowException outside the
            // Int16 range; every key in the rendering table, up to 3007, fits.
            Object colorRendering = Convert.ToInt16(propertySource["Color.Rendering"].Value.ToObject());
            ((Dictionary<string, Object>)myTempDictionary["ColorRendering"])["Type"] = ColorRenderingTypeConversion(colorRendering, null, true);
        }

        /// <summary>
        /// Unpacks the v5 flat float array of dust targets into v6 target dictionaries. The layout
        /// is the target count, then per target its point count, its size and its coordinates as x,
        /// y pairs. For example, [1, 1, 10, 3, 4] holds one target of size 10 with the point (3, 4)
        /// and gives Size 10 and Points [3.5, 4.5]. A failed layout check sets Targets to null and
        /// stops; a single float sets Targets to an empty dictionary; any other type leaves Targets
        /// as it was.
        /// </summary>
        public static void DustTargetsV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("Dust"))
                return;

            if (!((Dictionary<string, Object>)myTempDictionary["Dust"]).ContainsKey("Targets"))
                return;

            Object v5DustTarget = propertySource["Dust.Targets"].Value.ToObject();
            if (v5DustTarget is Single[])
            {
                Single[] tabDust = (Single[])propertySource["Dust.Targets"].Value.ToObject();
                // A valid array has odd length, since one count plus blocks of 2 + 2n floats
                // always sums to an odd number. It also needs at least 5 entries, the size of one
                // target with one point.
                if (tabDust.Length < 5 || tabDust.Length % 2 == 0)
                {
                    ((Dictionary<string, Object>)myTempDictionary["Dust"])["Targets"] = null;
                    return;
                }

                // The count must lie between 0 and the array length before conversion, which keeps
                // the Int32 conversion below in range.
                if (!(tabDust[0] >= 0 && tabDust[0] <= tabDust.Length))
                {
                    ((Dictionary<string, Object>)myTempDictionary["Dust"])["Targets"] = null;
                    return;
                }

                // Convert.ToInt32 rounds a fractional count to the nearest integer, with halves
                // going to the even one.
                int nbTargets = Convert.ToInt32(tabDust[0]);
                // Each target takes at least four floats, so more than (length - 1) / 2 targets
                // cannot fit; with a length of 5, at most 2 pass this check.
                if (nbTargets > (tabDust.Length - 1) / 2)
                {
                    ((Dictionary<string, Object>)myTempDictionary["Dust"])["Targets"] = null;
                    return;
                }

                Dictionary<string, Object>[] tableTarget = new Dictionary<string, Object>[nbTargets];

                int nbPoints = 0;
                int size = 0;
                int tempIndex = 1;
                int increment = 0;

                // tempIndex walks from one target header to the next: it starts at 1 and moves by
                // the previous target's 2 + 2 * nbPoints floats.
                for (int i = 0; i < nbTargets; i++)
                {
                    tempIndex += increment;
                    // The header holds both the point count and the size, so tempIndex + 1 must
                    // still be inside the array.
                    if (tempIndex + 1 >= tabDust.Length
                        || !(tabDust[tempIndex] >= 0 && tabDust[tempIndex] <= tabDust.Length))
                    {
                        ((Dictionary<string, Object>)myTempDictionary["Dust"])["Targets"] = null;
                        return;
                    }

                    nbPoints = Convert.ToInt32(tabDust[tempIndex]);
                    // The block end is computed in long so that a large point count cannot
                    // overflow before it is compared with the length.
                    if ((long)tempIndex + 2 + (long)nbPoints * 2 > tabDust.Length)
                    {
                        ((Dictionary<string, Object>)myTempDictionary["Dust"])["Targets"] = null;
                        return;
                    }

                    increment = 2 + nbPoints * 2;
                    size = Convert.ToInt32(tabDust[tempIndex + 1]);
                    Dictionary<string, Object> target = new Dictionary<string, Object>();

                    target.Add("Size", size);
                    Double[] temp = new Double[nbPoints * 2];

                    for (int j = 0; j < nbPoints * 2; j++)
                    {
                        // Each v5 coordinate gains 0.5 on its way to v6, and
                        // DustTargetsV6toV5Conversion subtracts the same 0.5 to undo the shift.
                        temp[j] = tabDust[j + tempIndex + 2] + 0.5f;
                    }

                    target.Add("Points", temp);

                    tableTarget[i] = target;
                }

                ((Dictionary<string, Object>)myTempDictionary["Dust"])["Targets"] = tableTarget;
            }
            else if (v5DustTarget is Single)
            {
                ((Dictionary<string, Object>)myTempDictionary["Dust"])["Targets"] = new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Collects the four v5 colour-balance slots 0 to 3 into the v6 Points array. A slot is
        /// kept only when it is active and both its picked and target colours are float arrays that
        /// are not all three zeros. Kept points are packed together, so a v5 preset using only
        /// slots 1 and 3 becomes a two-element v6 array and loses its slot numbers.
        /// </summary>
        public static void MultiPointColorBalanceV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("MultiPointColorBalance"))
                return;

            if (!((Dictionary<string, Object>)myTempDictionary["MultiPointColorBalance"]).ContainsKey("Points"))
                return;

            String MPCBString = string.Empty;
            String MPCBString1 = string.Empty;
            String MPCBString2 = string.Empty;

            List<Dictionary<string, Object>> myListMPCB = new List<Dictionary<string, Object>>();

            for (int i = 0; i < 4; i++)
            {
                Dictionary<string, Object> pointDic = new Dictionary<string, object>();

                MPCBString = "MPCB." + i.ToString() + ".PickedAsShot";
                MPCBString1 = "MPCB." + i.ToString() + ".CibleAsShot";
                MPCBString2 = "MPCB." + i.ToString() + ".Activated";

                // PickedAsShot becomes Source, CibleAsShot becomes Target and Activated becomes
                // Active: the same names MultiPointColorBalanceV6toV5Conversion reads back.
                pointDic.Add("Source", propertySource[MPCBString].Value.ToObject());
                pointDic.Add("Target", propertySource[MPCBString1].Value.ToObject());
                pointDic.Add("Active", propertySource[MPCBString2].Value.ToObject());
                //Point is inherently not active
                bool tempActive = (Boolean)(pointDic["Active"]);
                float[] tempSource = pointDic["Source"] as Single[];
                float[] tempTarget = pointDic["Target"] as Single[];
                // A point whose source or target equals { 0, 0, 0 } is dropped even when its flag
                // is true.
                float[] compareTo = { 0.0f, 0.0f, 0.0f };
                if (tempActive && tempSource != null && tempTarget != null && !tempSource.SequenceEqual(compareTo) && !tempTarget.SequenceEqual(compareTo))
                    myListMPCB.Add(pointDic);
            }
            ((Dictionary<string, Object>)myTempDictionary["MultiPointColorBalance"])["Points"] = myListMPCB.ToArray();
        }

        /// <summary>
        /// Flattens the v5 keystoning corner coordinates, keyed "Keystoning.Points.N.x" and ".y",
        /// into the eight-element v6 Points array ordered x0, y0, x1, y1 up to x3, y3. The loop
        /// runs once per dictionary entry, alternating x and y, and a key missing for the current
        /// point stores 0. For example, a four-entry dictionary fills slots 0 to 3 from points 0
        /// and 1 and leaves slots 4 to 7 at 0.
        /// </summary>
        public static void KeystoningV5toV6Conversion(Dictionary<string, Object> myTempDictionary, Dictionary<string, Double> dictKeyStoningPoints)
        {
            if (!myTempDictionary.ContainsKey("Keystoning"))
                return;

            if (!((Dictionary<string, Object>)myTempDictionary["Keystoning"]).ContainsKey("Points"))
                return;

            if (dictKeyStoningPoints.Count <= 0)
                return;

            double[] tempPoints = new double[8];

            string keyStoningPointsKey = string.Empty;
            string keyStoningRatioPointsKey = string.Empty;

            int count = 0;
            for (int i = 0; i < dictKeyStoningPoints.Count; i++)
            {
                // Even indices read an x and odd indices a y; count moves to the next point only
                // after its y has been read.
                if (i % 2 == 0)
                {
                    keyStoningPointsKey = "Keystoning.Points." + count.ToString() + ".x";

                    if (dictKeyStoningPoints.ContainsKey(keyStoningPointsKey))
                    {
                        tempPoints[i] = dictKeyStoningPoints[keyStoningPointsKey];
                    }
                    else
                    {
                        tempPoints[i] = 0.0;
                    }
                }
                else
                {
                    keyStoningRatioPointsKey = "Keystoning.Points." + count.ToString() + ".y";

                    if (dictKeyStoningPoints.ContainsKey(keyStoningRatioPointsKey))
                    {
                        tempPoints[i] = dictKeyStoningPoints[keyStoningRatioPointsKey];
                    }
                    else
                    {
                        tempPoints[i] = 0.0;
                    }
                    count++;
                }
            }
            count = 0;

            ((Dictionary<string, Object>)myTempDictionary["Keystoning"])["Points"] = tempPoints;
        }

        /// <summary>
        /// Maps the v5 keystoning ratio from the "Keystoning.RatioXY" entry to the v6 HVRatio,
        /// using two slopes around 1. A ratio of zero or below becomes ratio * 0.5 + 1, and a
        /// positive one becomes ratio + 1. For example, -1 gives 0.5, 0 gives 1.0 and 0.5 gives
        /// 1.5. A dictionary without that key but with other entries also gives 1.0.
        /// </summary>
        public static void KeystoningHVRatioV5toV6Conversion(Dictionary<string, Object> myTempDictionary, Dictionary<string, Double> dictKeyStoningRatioXY)
        {
            if (!myTempDictionary.ContainsKey("Keystoning"))
                return;

            if (!((Dictionary<string, Object>)myTempDictionary["Keystoning"]).ContainsKey("HVRatio"))
                return;

            if (dictKeyStoningRatioXY.Count <= 0)
                return;

            Double ratio = 0;

            if (!dictKeyStoningRatioXY.TryGetValue("Keystoning.RatioXY", out ratio))
                ratio = 0.0;

            Double ratioResult = 0;

            if (ratio <= 0)
            {
                ratioResult = (ratio * 0.5 + 1.0);

            }
            else
            {
                ratioResult = (ratio + 1.0);
            }

            ((Dictionary<string, Object>)myTempDictionary["Keystoning"])["HVRatio"] = ratioResult;
        }

        /// <summary>
        /// Merges two v5 settings, the nature mode and the sepia toning, into the single v6
        /// ColorMode Style. A nature mode other than "Original" wins; otherwise a toning other than
        /// "None" is used; with neither, the style stays "Original". For example, nature 0 with
        /// toning 5 gives "Gold", and nature 2 with toning 5 gives "Landscape".
        /// </summary>
        public static void ColorModeStyleV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {

            // Both codes go through the forward tables, which log and clamp out-of-range values,
            // before it is known whether a ColorMode container exists to receive the result.
            Object bw = Convert.ToInt16(propertySource["Sepia.Toning"].Value.ToObject());
            Object nature = Convert.ToInt16(propertySource["Color.NatureMode"].Value.ToObject());

            string bwString = string.Empty;
            string natureString = string.Empty;
            string colorModeString = "Original";
            if (bw != null)
                bwString = BWSepiaTransformsConversion(bw, null, true).ToString();
            if (nature != null)
                natureString = ColorNatureModeTypeConverter(nature, null, true).ToString();

            if (natureString != "Original")
                colorModeString = natureString;
            else if (bwString != "None")
                colorModeString = bwString;

            if (myTempDictionary.ContainsKey("ColorMode"))
                ((Dictionary<string, Object>)myTempDictionary["ColorMode"])["Style"] = colorModeString;
        }

        /// <summary>
        /// Turns the v5 relative temperature slider into kelvin around a 5200 K centre, with 32 K
        /// per step below zero and 48 K per step above. For example, -10 gives 4880 K and 25 gives
        /// 6400 K. Temperature is written whether or not the container already had one, so a later
        /// WhiteBalanceRGBModeV5toV6Conversion finds it present.
        /// </summary>
        public static void WhiteBalanceRGBTemperatureV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("WhiteBalanceRGB"))
                return;

            int kelvin = Convert.ToInt32(propertySource["WhiteBalance.RGB.Temperature"].Value.ToObject());

            double temperature = 5200.0;
            if (kelvin < 0)
            {
                temperature += (Convert.ToDouble(kelvin) * 32.0);
            }
            else
            {
                temperature += (Convert.ToDouble(kelvin) * 48.0);
            }
            ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"])["Temperature"] = temperature;
        }

        /// <summary>
        /// Keeps only one of the two v6 ways of expressing RGB white balance. V5 mode 0 keeps
        /// Temperature and drops Color; mode 1 keeps Color and drops Temperature; each applies only
        /// when the kept key is present. Any other mode, or a missing kept key, leaves both
        /// entries.
        /// </summary>
        public static void WhiteBalanceRGBModeV5toV6Conversion(PropertySources.PropertySource propertySource, Dictionary<string, Object> myTempDictionary)
        {
            if (!myTempDictionary.ContainsKey("WhiteBalanceRGB"))
                return;

            int mode = Convert.ToInt32(propertySource["WhiteBalance.RGB.Mode"].Value.ToObject());

            // if we are today in kelvin mode (mode == 0 in v5)
            // remove the "Color" propert from the WhiteBalanceRGB sub directory

            if (mode == 0 && ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"]).ContainsKey("Temperature"))
                ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"]).Remove("Color");

            // if we are today in color mode (not kelvin => mode == 1 in v5)
            // remove the "Temperature" property from the WhiteBalanceRGB sub directory

            else if (mode == 1 && ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"]).ContainsKey("Color"))
                ((Dictionary<string, Object>)myTempDictionary["WhiteBalanceRGB"]).Remove("Temperature");
        }

        /// <summary>
        /// Takes the v5 white-balance active flag from the WhiteBalanceRaw container only;
        /// WhiteBalanceActiveV5toV6Conversion writes the same value into both v6 containers.
        /// </summary>
        public static void WhiteBalanceActiveV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (presetV6.ContainsKey("WhiteBalanceRaw") && ((Dictionary<string, Object>)presetV6["WhiteBalanceRaw"]).ContainsKey("Active"))
            {
                myTempPropertySource["WhiteBalance.Active"].Value = Convert.ToBoolean(((Dictionary<string, Object>)presetV6["WhiteBalanceRaw"])["Active"]);
            }
        }


        /// <summary>
        /// Leaves the temporary property source with the output pair or the display pair of ICC
        /// properties, not both. If either output property is present, both display properties are
        /// removed; otherwise, if either display property is present, both output ones are. Within
        /// the kept pair, the file-name property is also removed unless the profile code is 3, the
        /// code the ICC table reserves for a named profile.
        /// </summary>
        public static void OutputICCProfileV6toV5Conversion(PropertySource myTempPropertySource)
        {
            // We need to remove any properties that have NULL value from the property soruce

            if (myTempPropertySource.Names.Contains("ICC.OutputICC") || myTempPropertySource.Names.Contains("ICC.OutputICCFile"))
            {
                myTempPropertySource.Remove("ICC.DisplayICC");
                myTempPropertySource.Remove("ICC.DisplayICCFile");

                // Code 3 is the only code for which ICC.OutputICCFile survives; a null code also
                // keeps it.
                if (myTempPropertySource["ICC.OutputICC"].Value.ToObject() != null
                    && Convert.ToInt32(myTempPropertySource["ICC.OutputICC"].Value.ToObject()) != 3)
                {
                    // Remove output file if we are not in a file enum state
                    myTempPropertySource.Remove("ICC.OutputICCFile");
                }
            }
            else if (myTempPropertySource.Names.Contains("ICC.DisplayICC") || myTempPropertySource.Names.Contains("ICC.DisplayICCFile"))
            {
                myTempPropertySource.Remove("ICC.OutputICC");
                myTempPropertySource.Remove("ICC.OutputICCFile");

                if (myTempPropertySource["ICC.DisplayICC"].Value.ToObject() != null
                    && Convert.ToInt32(myTempPropertySource["ICC.DisplayICC"].Value.ToObject()) != 3)
                {
                    // Remove Display ICC file if we are not in a file enum state
                    myTempPropertySource.Remove("ICC.DisplayICCFile");
                }
            }
        }

        /// <summary>
        /// Keeps one of two v5 contrast representations, named "Color.ContrastMode" and
        /// "Color.ConstrastCursor" as the property names spell them. A non-null mode wins and
        /// removes the cursor; otherwise a non-null cursor removes the mode; when neither holds a
        /// value, the cursor is removed.
        /// </summary>
        public static void ColorContrastModeV6toV5Conversion(PropertySource myTempPropertySource)
        {
            // We need to remove any properties that have NULL value from the property soruce

            if (myTempPropertySource.Names.Contains("Color.ContrastMode") && myTempPropertySource["Color.ContrastMode"].Value.ToObject() != null)
                myTempPropertySource.Remove("Color.ConstrastCursor");
            else if (myTempPropertySource.Names.Contains("Color.ConstrastCursor") && myTempPropertySource["Color.ConstrastCursor"].Value.ToObject() != null)
                myTempPropertySource.Remove("Color.ContrastMode");
            else
                myTempPropertySource.Remove("Color.ConstrastCursor");
        }

        /// <summary>
        /// Same choice for the colour style: a non-null Color.NatureMode removes Sepia.Toning,
        /// otherwise a non-null Sepia.Toning removes Color.NatureMode, and when neither holds a
        /// value, Sepia.Toning is removed.
        /// </summary>
        public static void ColorModeStyleV6toV5Conversion(PropertySource myTempPropertySource)
        {
            // We need to remove any properties that have NULL value from the property soruce

            if (myTempPropertySource.Names.Contains("Color.NatureMode") && myTempPropertySource["Color.NatureMode"].Value.ToObject() != null)
                myTempPropertySource.Remove("Sepia.Toning");
            else if (myTempPropertySource.Names.Contains("Sepia.Toning") && myTempPropertySource["Sepia.Toning"].Value.ToObject() != null)
                myTempPropertySource.Remove("Color.NatureMode");
            else
                myTempPropertySource.Remove("Sepia.Toning");
        }

        /// <summary>
        /// Splits the v6 Distortion Type and Intensity back into v5 properties. "Auto" sets the
        /// automatic correction type and any other name the manual one. Distortion.Type receives
        /// the table code for the name, and the intensity goes to Distortion.Strength for Auto or
        /// to the per-type manual strength otherwise. For example, Type "Pincushion" with Intensity
        /// 0.4 sets the manual correction type, Distortion.Type 3 and
        /// Distortion.ManualStrength.Pincushion 0.4.
        /// </summary>
        public static void DistortionTypeV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (!presetV6.ContainsKey("Distortion"))
                return;

            if (!((Dictionary<string, Object>)presetV6["Distortion"]).ContainsKey("Type"))
                return;

            string distorionType = (string)((Dictionary<string, Object>)presetV6["Distortion"])["Type"];

            if (distorionType == "Auto")
                myTempPropertySource["Distortion.CorrectionType"].Value = (int)DistortionType.Auto;
            else
                myTempPropertySource["Distortion.CorrectionType"].Value = (int)DistortionType.Manual;

            // The code found by the reverse table search is stored as an unsigned 64-bit value.
            myTempPropertySource["Distortion.Type"].Value = Convert.ToUInt64(DistortionTypeConversion(distorionType, null, false));

            // The direct cast unboxes, so Intensity has to be stored as a float; a boxed double or
            // int there throws InvalidCastException.
            float intensity = (float)((Dictionary<string, Object>)presetV6["Distortion"])["Intensity"];

            if (distorionType != "Auto")
            {
                switch (distorionType)
                {
                    case "Fisheye":
                        myTempPropertySource["Distortion.ManualStrength.Fisheye"].Value = intensity;
                        break;
                    case "Barrel":
                        myTempPropertySource["Distortion.ManualStrength.Barrel"].Value = intensity;
                        break;
                    case "Pincushion":
                        myTempPropertySource["Distortion.ManualStrength.Pincushion"].Value = intensity;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                myTempPropertySource["Distortion.Strength"].Value = intensity;
            }
        }

        /// <summary>
        /// Reverses the encoding of CropRatioFixedV5toV6Conversion: a ratio of exactly -1 clears
        /// the fixed-ratio flag and any other value sets it. Only non-negative values are passed on
        /// toward Crop.Ratio; other negative values set the flag and leave the ratio property
        /// untouched.
        /// </summary>
        public static void CropRatioFixedV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (!presetV6.ContainsKey("Crop"))
                return;

            if (!((Dictionary<string, Object>)presetV6["Crop"]).ContainsKey("Ratio"))
                return;

            float ratio = Convert.ToSingle(((Dictionary<string, Object>)presetV6["Crop"])["Ratio"]);
            if (ratio == -1)
                // we must have crop ratio is not fixed floating not signaled 8:7
                myTempPropertySource["Crop.CropRatioFixed"].Value = false;
            else
            {
                myTempPropertySource["Crop.CropRatioFixed"].Value = true;
                if (ratio >= 0)
                {
                    UnsignedRational om = (UnsignedRational)RationalNumberConversion(((Dictionary<string, Object>)presetV6["Crop"])["Ratio"], null, false);
                    myTempPropertySource["Crop.Ratio"].Value = om;
                }
            }
        }

        /// <summary>
        /// Writes the v6 Intensity to one of the two v5 vignetting properties and removes the
        /// other. A "Manual" type uses Vignetting.Corner; anything else, including a missing Type
        /// (which counts as "Auto"), uses Vignetting.Strength.
        /// </summary>
        public static void VignettingCornerV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            string vignettingType = string.Empty;

            if (!presetV6.ContainsKey("Vignetting"))
                return;

            if (!((Dictionary<string, Object>)presetV6["Vignetting"]).ContainsKey("Intensity"))
                return;


            if (!((Dictionary<string, Object>)presetV6["Vignetting"]).ContainsKey("Type"))
                vignettingType = "Auto";
            else
                vignettingType = Convert.ToString(((Dictionary<string, Object>)presetV6["Vignetting"])["Type"]);

            float intensity = Convert.ToSingle(((Dictionary<string, Object>)presetV6["Vignetting"])["Intensity"]);

            if (vignettingType == "Manual")
            {
                myTempPropertySource["Vignetting.Corner"].Value = intensity;
                myTempPropertySource.Remove("Vignetting.Strength");

            }
            else
            {
                myTempPropertySource["Vignetting.Strength"].Value = intensity;
                myTempPropertySource.Remove("Vignetting.Corner");
            }
        }
        /// <summary>
        /// Derives the v5 custom-mode flag from the v6 rendering name. The two raw ICC renderings
        /// set the custom ICC mode, and any other name removes Color.CustomMode if the property
        /// source has it.
        /// </summary>
        public static void ColorCustomModeV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (!presetV6.ContainsKey("ColorRendering"))
                return;

            if (!((Dictionary<string, Object>)presetV6["ColorRendering"]).ContainsKey("Type"))
                return;

            string colorTypeString = (string)((Dictionary<string, Object>)presetV6["ColorRendering"])["Type"];
            if (colorTypeString == "ICCRawLin" || colorTypeString == "ICCRawFid")
                myTempPropertySource["Color.CustomMode"].Value = (int)ColorCustomModeType.ModeCustomICC;
            else if (Enumerable.Contains(myTempPropertySource.Names, "Color.CustomMode"))
            {
                myTempPropertySource.Remove("Color.CustomMode");
            }
        }

        /// <summary>
        /// Packs v6 dust targets back into the v5 flat float array: the target count, then per
        /// target its point count, its size and its coordinates shifted by -0.5. A float or double
        /// Targets value is written as a single float, an object array is packed, and anything
        /// else, including an empty dictionary, writes 0. For example, one target with Size 10 and
        /// Points [3.5, 4.5] gives [1, 1, 10, 3, 4].
        /// </summary>
        public static void DustTargetsV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (!presetV6.ContainsKey("Dust"))
                return;

            if (!((Dictionary<string, Object>)presetV6["Dust"]).ContainsKey("Targets"))
                return;

            Object v6Target = ((Dictionary<string, Object>)presetV6["Dust"])["Targets"];

            if (v6Target is float || v6Target is double)
            {
                myTempPropertySource["Dust.Targets"].Value = Convert.ToSingle(v6Target);
                return;
            }

            Object[] v6Points = v6Target as Object[];

            if (v6Points != null)
            {
                List<Single> values = new List<float>();

                float[] points;
                int size;

                int v6PointsLength = v6Points.Length;
                values.Add(Convert.ToSingle(v6PointsLength));
                for (int i = 0; i < v6PointsLength; i++)
                {
                    size = Convert.ToInt32(((Dictionary<string, Object>)v6Points[i])["Size"]);

                    // The cast requires Points to be an object[]; each element is converted with
                    // Convert.ToSingle.
                    points = Conversions.ConvertArrayObjectToSingle((object[])((Dictionary<string, Object>)v6Points[i])["Points"]);
                    for (int j = 0; j < points.Length; j++)
                    {
                        points[j] = points[j] + -0.5f;
                    }
                    // The point count is half the coordinate count and is written before the size,
                    // matching the v5 header order that DustTargetsV5toV6Conversion reads.
                    int total = points.Length / 2;
                    values.Add(Convert.ToSingle(total));

                    values.Add(Convert.ToSingle(size));
                    values.AddRange(points);
                }

                myTempPropertySource["Dust.Targets"].Value = values.ToArray();
            }
            else
            {
                myTempPropertySource["Dust.Targets"].Value = 0;
            }
        }

        /// <summary>
        /// Converts each element with Convert.ToSingle into a new array of the same length. Numeric
        /// types and numeric strings (parsed with the current culture) are accepted, and a null
        /// element becomes 0.
        /// </summary>
        public static float[] ConvertArrayObjectToSingle(Object[] inarr)
        {
            int length = inarr.Length;
            float[] singleArray = new float[length];

            for (int i = 0; i < length; ++i)
            {
                singleArray[i] = Convert.ToSingle(inarr[i]);
            }
            return singleArray;
        }

        /// <summary>
        /// Writes the first four v6 colour-balance points into v5 slots 0 to 3 in order. Slots
        /// beyond the number of v6 points are not written and keep whatever the temporary property
        /// source already held. A null Active is written as null rather than false.
        /// </summary>
        public static void MultiPointColorBalanceV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (!presetV6.ContainsKey("MultiPointColorBalance"))
                return;

            if (!((Dictionary<string, Object>)presetV6["MultiPointColorBalance"]).ContainsKey("Points"))
                return;

            string MPCBString = string.Empty;
            string MPCBString1 = string.Empty;
            string MPCBString2 = string.Empty;

            Object[] v6Points = (Object[])((Dictionary<string, Object>)presetV6["MultiPointColorBalance"])["Points"];

            // This writes v5 slots 0 to 3 from the first four v6 points, or from as many points as
            // the v6 array holds.
            for (int i = 0; i < 4 && i < v6Points.Length; i++)
            {
                MPCBString = "MPCB." + i + ".PickedAsShot";
                MPCBString1 = "MPCB." + i + ".CibleAsShot";
                MPCBString2 = "MPCB." + i + ".Activated";

                Dictionary<string, Object> tempDic = (Dictionary<string, Object>)v6Points[i];

                myTempPropertySource[MPCBString].Value =
                Conversions.ConvertArrayObjectToSingle((Object[])(tempDic["Source"]));

                myTempPropertySource[MPCBString1].Value =
                    Conversions.ConvertArrayObjectToSingle((Object[])(tempDic["Target"]));

                if (!(tempDic["Active"] == null))
                    myTempPropertySource[MPCBString2].Value = Convert.ToBoolean(tempDic["Active"]);
                else
                    myTempPropertySource[MPCBString2].Value = null;

                tempDic = null;
            }
        }

        /// <summary>
        /// Spreads the flat v6 Points array back into per-point v5 properties, pairing consecutive
        /// values. For example, [10, 20, 30, 40] sets Keystoning.Points.0.x to 10, 0.y to 20, 1.x
        /// to 30 and 1.y to 40. Every element is written, so the number of points follows the array
        /// length, and an odd length leaves the last point without its y.
        /// </summary>
        public static void KeystoningV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (!presetV6.ContainsKey("Keystoning"))
                return;

            if (!((Dictionary<string, Object>)presetV6["Keystoning"]).ContainsKey("Points"))
                return;

            Object[] v6Points = (Object[])((Dictionary<string, Object>)presetV6["Keystoning"])["Points"];

            string keyStoningPointsKey = string.Empty;
            string keyStoningRatioPointsKey = string.Empty;

            int count = 0;
            for (int i = 0; i < v6Points.Length; i++)
            {
                if (i % 2 == 0)
                {
                    keyStoningPointsKey = "Keystoning.Points." + count.ToString() + ".x";
                    myTempPropertySource[keyStoningPointsKey].Value =
                        Convert.ToSingle(v6Points[i]);
                }
                else
                {
                    keyStoningRatioPointsKey = "Keystoning.Points." + count.ToString() + ".y";
                    myTempPropertySource[keyStoningRatioPointsKey].Value =
                        Convert.ToSingle(v6Points[i]);
                    count++;
                }
            }
            count = 0;
        }

        /// <summary>
        /// Inverts WhiteBalanceRGBTemperatureV5toV6Conversion. The kelvin value is rounded to an
        /// int by Convert.ToInt32, shifted by -5200 and divided by 32 below the centre or by 48
        /// above it. For example, 6400 gives 25 and 4880 gives -10, while 5000 gives -6.25, which
        /// is written as a double without rounding.
        /// </summary>
        public static void WhiteBalanceRGBTemperatureV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {

            if (!presetV6.ContainsKey("WhiteBalanceRGB"))
                return;

            if (!((Dictionary<string, Object>)presetV6["WhiteBalanceRGB"]).ContainsKey("Temperature"))
                return;

            double temperature = System.Convert.ToDouble(Convert.ToInt32(((Dictionary<string, Object>)presetV6["WhiteBalanceRGB"])["Temperature"])) - 5200.0;

            if (temperature < 0.0)
                temperature = temperature / 32;
            else
                temperature = temperature / 48;

            myTempPropertySource["WhiteBalance.RGB.Temperature"].Value = temperature;
        }

        /// <summary>
        /// Chooses v5 mode 0 when the v6 container carries a Temperature and 1 otherwise, the mode
        /// numbers WhiteBalanceRGBModeV5toV6Conversion reads.
        /// </summary>
        public static void WhiteBalanceRGBModeV6toV5Conversion(Dictionary<string, Object> presetV6, PropertySource myTempPropertySource)
        {
            if (!presetV6.ContainsKey("WhiteBalanceRGB"))
                return;

            if (((Dictionary<string, Object>)presetV6["WhiteBalanceRGB"]).ContainsKey("Temperature"))
                myTempPropertySource["WhiteBalance.RGB.Mode"].Value = 0; // kelvin
            else
                myTempPropertySource["WhiteBalance.RGB.Mode"].Value = 1; // custom
        }



        /// <param name="theAsciiString"> This is my equivalent to CString</param>
        /// <returns>Returning a unicode string which can be put in the dictionary and otherwise managed </returns>
        public static string ConvertAsciiToUnicode(string theAsciiString)
        {
            // Encoding.ASCII replaces every character outside 0 to 127 with '?', and ASCII bytes
            // are already valid UTF-8. The Convert step therefore leaves the bytes unchanged, and
            // the result is the input with each non-ASCII character turned into '?'.
            Encoding ascii = Encoding.ASCII;
            Encoding unicode = Encoding.UTF8;

            byte[] asciiBytes = ascii.GetBytes(theAsciiString);
            byte[] unicodeBytes = Encoding.Convert(ascii, unicode, asciiBytes);

            char[] unicodeChars = new char[unicode.GetCharCount(unicodeBytes, 0, unicodeBytes.Length)];
            unicode.GetChars(unicodeBytes, 0, unicodeBytes.Length, unicodeChars, 0);

            return new string(unicodeChars);

        }

        private static List<Object> GetKeysForValue(IDictionary<long, string> dict, string val)
        {
            List<Object> lstKeys = null;
            foreach (var item in dict.Keys)
            {
                int tempKey = (int)item;
                if (val == dict[tempKey])
                    lstKeys.Add(tempKey);
            }
            return lstKeys;
        }

        /// <summary>
        /// Linear search that returns the first key, in enumeration order, whose value equals val
        /// under ordinal string comparison, or null when none does. Each long key is cast to int
        /// before indexing back into the table, which keeps the small and negative keys of these
        /// tables intact.
        /// </summary>
        private static Int32? FindKeyByStringValue(IDictionary<long, string> dict, string val)
        {
            Int32? key = null;
            foreach (var item in dict.Keys)
            {
                int tempKey = (int)item;
                if (dict[tempKey] == val)
                {
                    key = tempKey;
                    break;
                }
            }
            return key;
        }

        /// <summary>
        /// Same search over float values with exact equality, so 49.9999 does not find the entry
        /// for 50.
        /// </summary>
        private static Int32? FindKeyByFloatValue(IDictionary<long, float> dict, float val)
        {
            Int32? key = null;
            foreach (var item in dict.Keys)
            {
                int tempKey = (int)item;
                if (dict[tempKey] == val)
                {
                    key = tempKey;
                    break;
                }
            }
            return key;
        }

        /// <summary>
        /// Same search over int values, used by RotationConversion for the reverse direction; 3
        /// finds key 1 and 5 finds nothing.
        /// </summary>
        private static Int32? FindKeyByIntValue(IDictionary<long, Int32> dict, Int32 val)
        {
            Int32? key = null;
            foreach (var item in dict.Keys)
            {
                int tempKey = (int)item;
                if (dict[tempKey] == val)
                {
                    key = tempKey;
                    break;
                }
            }
            return key;

        }

        /*
         * Since it is possible for a v5 preset file to include illegal parameter values, 
         * this checks for illegal key / values and then replaces them with a suitable value
         * that maintains aesthetics.
         */
        private static Int64 CheckDictionaryOutOfBoundsIntKey(string correctionSettingName, Dictionary<long, string> convDict, Object inValue)
        {
            // Converts the input to long. If the table has no such key, it logs the setting name,
            // the code and the whole table, then moves the code: a code below the smallest key
            // becomes the smallest, and any other missing code becomes the largest. For example,
            // BWSepiaTransforms code 9 becomes 10 and ColorFilterMode code -3 becomes 0.
            long idx = Convert.ToInt64(inValue);

            if (!convDict.ContainsKey(idx))
            {
                Log.Helper.DictionaryIO().Error("Error in CheckDictionaryOutOfBoundsIntKey({0}): key '{1}' is not found in:\n\t{2}"
                    , correctionSettingName
                    , idx
                    , string.Join("\n\t", convDict.Select((pair) => string.Format("{0} = {1}", pair.Key, pair.Value)).ToArray())
                );

                // Min and Max are evaluated over the table keys each time they are used; a table
                // always has at least two keys here, so neither call sees an empty sequence.
                if (idx < convDict.Keys.Min())
                {
                    idx = convDict.Keys.Min();
                }
                else if (idx > convDict.Keys.Min())
                {
                    idx = convDict.Keys.Max();
                }
            }

            return idx;
        }

        /// <summary>
        /// Same check for float tables, except that only codes above the largest key become the
        /// largest. The saturation and contrast tables have contiguous keys 0 to 4, so every code
        /// is present, below 0 or above 4.
        /// </summary>
        private static Int64 CheckDictionaryOutOfBoundsIntKey(string correctionSettingName, Dictionary<long, float> convDict, Object inValue)
        {
            long idx = Convert.ToInt64(inValue);

            if (!convDict.ContainsKey(idx))
            {
                Log.Helper.DictionaryIO().Error("Error in CheckDictionaryOutOfBoundsIntKey({0}): key '{1}' is not found in:\n\t{2}"
                    , correctionSettingName
                    , idx
                    , string.Join("\n\t", convDict.Select((pair) => string.Format("{0} = {1}", pair.Key, pair.Value)).ToArray())
                );

                if (idx < convDict.Keys.Min())
                {
                    idx = convDict.Keys.Min();
                }
                else if (idx > convDict.Keys.Max())
                {
                    idx = convDict.Keys.Max();
                }
            }

            return idx;
        }

        /// <summary>
        /// Same check for RotationConversion's int table, whose keys 0 to 3 are contiguous; for
        /// example, -2 becomes 0 and 6 becomes 3.
        /// </summary>
        private static Int64 CheckDictionaryOutOfBoundsIntKey(string correctionSettingName, Dictionary<long, Int32> convDict, Object inValue)
        {
            long idx = Convert.ToInt64(inValue);

            if (!convDict.ContainsKey(idx))
            {
                Log.Helper.DictionaryIO().Error("Error in CheckDictionaryOutOfBoundsIntKey({0}): key '{1}' is not found in:\n\t{2}"
                    , correctionSettingName
                    , idx
                    , string.Join("\n\t", convDict.Select((pair) => string.Format("{0} = {1}", pair.Key, pair.Value)).ToArray())
                );

                if (idx < convDict.Keys.Min())
                {
                    idx = convDict.Keys.Min();
                }
                else if (idx > convDict.Keys.Max())
                {
                    idx = convDict.Keys.Max();
                }
            }

            return idx;
        }

        /// <summary>
        /// Euclid's algorithm by recursion: GetGCD(12, 18) calls (18, 12), then (12, 6), then (6,
        /// 0), and returns 6. Because C# % keeps the sign of the dividend, negative terms can give
        /// a negative result, as GetGCD(4, -6) gives -2.
        /// </summary>
        private static Int32 GetGCD(Int32 term1, Int32 term2)
        {
            if (term2 == 0)
            {
                return term1;
            }
            else
            {
                return GetGCD(term2, term1 % term2);
            }
        }

        /// <summary>
        /// Divides numerator and denominator by their GCD, so 6/8 becomes 3/4. When the GCD comes
        /// out negative both signs flip, so 4/-6 becomes -2/3.
        /// </summary>
        private static SignedRational ReduceToLowestTerms(SignedRational value)
        {
            Int32 gcd = GetGCD(value.Numerator, value.Denominator);
            Int32 num = value.Numerator / gcd;
            Int32 den = value.Denominator / gcd;

            return new SignedRational(num, den);
        }

    }
}
