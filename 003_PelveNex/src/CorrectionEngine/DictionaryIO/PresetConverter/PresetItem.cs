/*
 * Holds one preset mapping entry that links a name on the V5 side to a group and name on the V6
 * side, together with the conversion kind to use in each direction. The class only stores values:
 * its constructor sets all five fields, and every property reads and writes one field with no
 * checks or side effects. The enum lists the conversion kinds an entry can name.
 */
using System;

namespace PelveNex.CorrectionEngine.DictionaryIO.PresetConverter
{
    public class PresetItem
    {
        /// <summary>
        /// Stores the five arguments exactly as passed, with no validation, so null or empty names
        /// are kept as they are.
        /// </summary>
        public PresetItem(String inNameV5, String inGroupV6, String inNameV6, RangeConversionType inConvTypeV5toV6, RangeConversionType inConvTypeV6toV5) 
        {
            nameV5 = inNameV5;
            groupV6 = inGroupV6;
            nameV6 = inNameV6;
            conversionTypeV5toV6 = inConvTypeV5toV6;
            conversiontypeV6toV5 = inConvTypeV6toV5;
        }
        public String NameV5
        {
            get { return nameV5; }
            set { nameV5 = value; }
        }
        /// <summary>
        /// The V6 side is identified by a group plus a name, while the V5 side has a name only.
        /// </summary>
        public String GroupV6
        {
            get { return groupV6; }
            set { groupV6 = value; }
        }
        public String NameV6
        {
            get { return nameV6; }
            set { nameV6 = value; }
        }
        /// <summary>
        /// Kind used when converting from V5 to V6; it is stored apart from the reverse kind, so
        /// the two directions can be set independently.
        /// </summary>
        public RangeConversionType ConversionTypeV5toV6
        {
            get { return conversionTypeV5toV6; }
            set { conversionTypeV5toV6 = value; }
        }
        /// <summary>
        /// Kind used for the V6-to-V5 direction; the property name keeps its lowercase "type"
        /// spelling, so callers must use it as written.
        /// </summary>
        public RangeConversionType ConversiontypeV6toV5
        {
            get { return conversiontypeV6toV5; }
            set { conversiontypeV6toV5 = value; }
        }

        private String nameV5;
        private String groupV6;
        private String nameV6;
        private RangeConversionType conversionTypeV5toV6;
        private RangeConversionType conversiontypeV6toV5;
    }

    /// <summary>
    /// The members have no explicit values, so each one's underlying integer comes from its
    /// position, starting at 0 for IntToFloat. Inserting or reordering members changes those
    /// integers.
    /// </summary>
    public enum RangeConversionType
    {
        IntToFloat,
        FloatToInt,
        FloatMultBy100,
        FloatDivBy100,
        Base255ArrayToFloat,
        BaseFloatArrayTo255,
        ValuesSet,
        CustomConversion,
        StringToUnicode,
        UTF16toUTF8,
        UTF8toUTF16,
        AnamorphosisTypeEnumToString,
        AnamorphosisTypeStringToEnum,
        ExposureAutoModeTypeEnumToString,
        ExposureAutoModeTypeStringToEnum,
        StringPresetIDEnumToString,
        StringPresetIDStringToEnum,
        ColorRenderingTypeEnumToString,
        ColorRenderingTypeStringToEnum,
        ColorContrastModeEnumToFloat,
        ColorContrastModeFloatToEnum,
        ColorSaturationModeEnumToFloat,
        ColorSaturationModeFloatToEnum,
        ColorNatureModeEnumToString,
        ColorNatureModeStringToEnum,
        ColorFilterModeEnumToString,
        ColorFilterModeStringToEnum,
        VignettingTypeEnumToString,
        VignettingTypeStringToEnum,
        DistortionTypeEnumToString,
        DistortionTypeStringToEnum,
        LightingAutoModeEnumToString,
        LightingAutoModeStringToEnum,
        KeystoningModeEnumToString,
        KeystoningModeStringToEnum,
        GrainSizePercentDivBy20,
        GrainSizePercentMultBy20,
        FilmFormatEnumToString,
        FilmFormatStringToEnum,
        BWSepiaTransformsEnumToString,
        BWSepiaTransformsStringToEnum,
        ImageSizeUnitEnumToString,
        ImageSizeUnitStringToEnum,
        ICCProfileTypeEnumToString,
        ICCProfileTypeStringToEnum,
        RationalToFloat,
        FloatToRational,
        RotationEnumToInt,
        RotationIntToEnum,
        /// <summary>
        /// None is the 50th member, so its underlying value is 49.
        /// </summary>
        None,
    }
}
