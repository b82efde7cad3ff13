/*
 * Converts image-correction presets between two forms: a v5 form, which is a PropertySource keyed
 * by dotted names, and a v6 form, which is a dictionary of groups that each hold a dictionary of
 * keys and values. It also loads sidecar XML into a flat v7 dictionary. The constructor builds one
 * rule table once, and both directions use it: each rule names a v5 property, a v6 group and key,
 * and the value conversion to apply each way. Loading parses the XML into a PropertySource,
 * upgrades it, converts it to nested v6, joins group and key into one string key, and then patches
 * defaults on the flat result. The preset loaders then drop output, user and Converted_ entries.
 * After the table pass in either direction, helpers in Conversions handle the fields marked
 * CustomConversion and the cases that depend on several fields.
 */
using PelveNex.PropertySources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace PelveNex.CorrectionEngine.DictionaryIO.PresetConverter
{
    /// <summary>
    /// Has no state besides the rule table. The constructor fills the table and nothing in this
    /// class adds to it afterwards, so one instance can run any number of conversions in either
    /// direction.
    /// </summary>
    public class PresetConverter
    {
        /// <summary>
        /// Rules in insertion order. The v5-to-v6 pass walks them in this order, and a later rule
        /// that targets the same v6 group and key overwrites the value an earlier rule stored. The
        /// v6-to-v5 pass uses the same order to create v5 properties.
        /// </summary>
        private List<PresetItem> conversionMap = new List<PresetItem>();

        public PresetConverter()
        {
            // Every conversion pass iterates the rule table, so the table is complete before any
            // public method can run.
            BuildMap();
        }

        /// <summary>
        /// Returns the nested v6 form, mapping each group name to its key/value dictionary. Unlike
        /// ConvertToV7Flat, it skips the v6.5 upgrade, the flattening and the v7 patches. A null
        /// source returns null instead of throwing.
        /// </summary>
        public Dictionary<string, object> ConvertV5toV6(PropertySource propertySource)
        {
            if (propertySource == null)
            {
                return null;
            }

            return ConvertFromV5toV6(propertySource);
        }

        // Load v6 preset object from the sidecar file
        public Dictionary<string, object> Loadv6Preset(string filePath)
        {
            // The path overload of Loadv6Sidecar throws FileNotFoundException for a missing file
            // and FileLoadException when the property source cannot be read from the XML.
            // Malformed XML already throws from XmlDocument.Load.
            var v7Preset = Loadv6Sidecar(filePath);

            if (!v7Preset.Any())
            {
                return null;
            }

            // Filtering happens only here. Callers of Loadv6Sidecar still get the full flat
            // dictionary, including Output, User and Converted_ keys.
            return FilterSidecarKeys(v7Preset);
        }

        // Load v6 preset object directly from a StreamReader
        public Dictionary<string, object> Loadv6Preset(StreamReader stream)
        {
            // The caller owns the reader. This overload reads it through Loadv6Sidecar but does
            // not dispose it, unlike the path overload, which closes its own reader.
            var v7Preset = Loadv6Sidecar(stream);

            if (!v7Preset.Any())
            {
                return null;
            }

            return FilterSidecarKeys(v7Preset);
        }


        /// <summary>
        /// Tests each flat key against three prefixes and returns a new dictionary without changing
        /// the input. Examples: OutputSize and OutputICCProfile are dropped. UserRotation is
        /// dropped, but UserExifAuthor is kept because of the UserExif exception.
        /// Converted_NoiseDesaturationRGBNoCalib is dropped. LoadRotation and every correction key
        /// such as LightingIntensity survive, because only these prefixes are tested.
        /// </summary>
        public Dictionary<string, object> FilterSidecarKeys(Dictionary<string, object> dict)
        {
            // Keep only the preset keys of the sidecar content
            var v7PresetObject = dict
                .Where(k => !k.Key.StartsWith("Output")
                    && (!k.Key.StartsWith("User") || k.Key.StartsWith("UserExif"))
                    && !k.Key.StartsWith("Converted_"))
                .ToDictionary(item => item.Key, item => item.Value);

            return v7PresetObject;
        }

        // Load a v6 sidecar file and return flatten dictionnary
        public Dictionary<string, object> Loadv6Sidecar(string filePath)
        {
            // Checked before the reader is opened, so a missing file gives FileNotFoundException
            // whose message is the path.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(filePath);
            }

            Dictionary<string, object> v7PresetObject;

            // The using block disposes the reader as soon as the stream overload has parsed and
            // converted the document. The returned dictionary holds no reference to the file.
            using (var outStream = new StreamReader(filePath))
            {
                v7PresetObject = Loadv6Sidecar(outStream);
            }

            return v7PresetObject;
        }

        // Load a v6 sidecar data from a StreamReader and return flatten dictionnary
        public Dictionary<string, object> Loadv6Sidecar(StreamReader stream)
        {
            // The whole document is loaded into memory before anything is converted, so a parse
            // error leaves no partial result.
            var xmlDoc = new XmlDocument();
            // With the resolver cleared before Load, external DTDs and entities the document
            // refers to are not fetched. Only the document's own content is parsed.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);

            // A plain v6 sidecar is read from its document element. A v7 wrapper, handled next,
            // moves the root down one level.
            XmlNode v6sidecarXmlRoot = xmlDoc.DocumentElement;

            // v7 format has a root element named PresetDataObject whose first child holds the preset
            if (xmlDoc.DocumentElement.Name == "PresetDataObject")
            {
                // The first child becomes the root of the preset
                v6sidecarXmlRoot = xmlDoc.DocumentElement.ChildNodes.Item(0);
            }

            // Load the v6 sidecar file into v5 PropertySource

            PropertySource v5PropertySource = new PropertySource();
            // LoadXMLNode fills the property source passed by reference and signals failure by
            // returning false. The flag is a local that is required only by the ref signature.
            bool changed = false;
            if (!PropertySource.LoadXMLNode(v6sidecarXmlRoot, ref v5PropertySource, ref changed))
            {
                // A false return from LoadXMLNode becomes FileLoadException. Malformed XML has
                // already thrown earlier, from XmlDocument.Load.
                throw new FileLoadException("Unable to parse original XML file");
            }

            // Convert the v5 sidecar file into an entire v7 sidecar object
            return ConvertToV7Flat(v5PropertySource);
        }

        /// <summary>
        /// Produces the flat v7 dictionary. Each key is the v6 group name followed directly by the
        /// v6 key, with no separator. Examples: group WhiteBalanceRaw with key Temperature becomes
        /// WhiteBalanceRawTemperature, and group Converted_Noise with key DesaturationRGBNoCalib
        /// becomes Converted_NoiseDesaturationRGBNoCalib. A null source returns null.
        /// </summary>
        public Dictionary<string, object> ConvertToV7Flat(PropertySource propertySource)
        {
            if (propertySource == null)
            {
                return null;
            }

            bool changed = false;
            // The v6.5 upgrade runs before conversion. Because the source is passed by ref, the
            // call may replace it, and the conversion below reads whatever instance the variable
            // holds afterwards.
            PropertySource.MakeV65CompatibleIfNeeded(ref propertySource, ref changed);

            Dictionary<string, object> convertedPreset = ConvertFromV5toV6(propertySource);
            // Flattens in two steps: pair every group with each of its keys, then drop pairs whose
            // value is null, so keys that converted to null never reach v7. Every top-level value
            // must be a Dictionary<string, object>, or the cast throws InvalidCastException.
            // ToDictionary throws ArgumentException if two pairs join to the same string, for
            // example group AB with key C and group A with key BC.
            Dictionary<string, object> flattenV7PresetObject = convertedPreset.Keys
                    .SelectMany(groupKey => ((Dictionary<string, object>)convertedPreset[groupKey]).Keys, (groupKey, key) => new { groupKey, key })
                    .Where(k => ((Dictionary<string, object>)convertedPreset[k.groupKey])[k.key] != null)
                    .Select(k => new { V7Key = k.groupKey + k.key, content = ((Dictionary<string, object>)convertedPreset[k.groupKey])[k.key] })
                    .ToDictionary(item => item.V7Key, item => item.content);

            // The patches run on flat keys, so they test joined names such as BlurActiveAuto, not
            // group and key separately.
            EnsurePresetV7Compatible(flattenV7PresetObject);
            
            return flattenV7PresetObject;
        }

        /// <summary>
        /// Inverse of ConvertV5toV6: reads the nested group dictionary and returns a property
        /// source built inside ConvertFromV6toV5. A null dictionary returns null.
        /// </summary>
        public PropertySource ConvertV6toV5(Dictionary<string, object> presetV6)
        {
            if (presetV6 == null)
            {
                return null;
            }

            var v6ServiceObject = new PropertySource();

            return ConvertFromV6toV5(presetV6);
        }

        /// <summary>
        /// Chooses the v5 property type from the runtime type of a value that the reverse
        /// conversion produced. Arrays are tested first because Type.GetTypeCode reports every
        /// array as TypeCode.Object. Examples: 2.5f gives Float, 7 gives SInt32, 50u from the grain
        /// size conversion gives UInt32, and a double[] gives Double. An int[] from
        /// BaseFloatArrayTo255 falls through to Unknown.
        /// </summary>
        private static PropertyType GetV5Type(object val)
        {
            PropertyType propertyType = PropertyType.Unknown;

            // A null value is reported as Undefined, not Unknown, so a missing payload and an
            // unrecognised one are distinguished.
            if (val == null)
            {
                propertyType = PropertyType.Undefined;
                return propertyType;
            }

            // float[] and a single float both map to Float, and double[] maps to Double, so a
            // scalar and an array of the same element type share one v5 type.
            if (val is float[])
            {
                propertyType = PropertyType.Float;
            }
            else if (val is double[])
            {
                propertyType = PropertyType.Double;
            }
            else if (val is SignedRational)
            {
                propertyType = PropertyType.SignedRational;
            }
            else if (val is UnsignedRational)
            {
                propertyType = PropertyType.UnsignedRational;
            }
            else
            {
                // Type codes without a case here land in the default branch as Unknown. These
                // include Int64, UInt64, Decimal, Char, DateTime and Object, and Object covers
                // dictionaries and int arrays.
                switch (Type.GetTypeCode(val.GetType()))
                {
                    case TypeCode.String:
                        propertyType = PropertyType.String;
                        break;
                    case TypeCode.Boolean:
                        propertyType = PropertyType.Boolean;
                        break;
                    case TypeCode.Double:
                        propertyType = PropertyType.Double;
                        break;
                    case TypeCode.SByte:
                        propertyType = PropertyType.SByte;
                        break;
                    case TypeCode.Int32:
                        propertyType = PropertyType.SInt32;
                        break;
                    case TypeCode.Int16:
                        propertyType = PropertyType.SInt16;
                        break;
                    case TypeCode.Single:
                        propertyType = PropertyType.Float;
                        break;
                    case TypeCode.Empty:
                        propertyType = PropertyType.Undefined;
                        break;
                    case TypeCode.Byte:
                        propertyType = PropertyType.Byte;
                        break;
                    case TypeCode.UInt32:
                        propertyType = PropertyType.UInt32;
                        break;
                    case TypeCode.UInt16:
                        propertyType = PropertyType.UInt16;
                        break;
                    default:
                        propertyType = PropertyType.Unknown;
                        break;
                }
            }

            return propertyType;
        }

        /// <summary>
        /// Turns a v5 property into a plain CLR value for the v6 side. Float, double and int array
        /// payloads are returned as they are, whatever the declared type. Scalars are then coerced
        /// by the declared property type, so a property declared SInt32 but holding the double 2.5
        /// comes back as 2, because Convert.ToInt32 rounds halves to even. A declared type with no
        /// case below leaves the result null.
        /// </summary>
        private static object GetV6Type(IProperty valueV5)
        {
            object val = null;

            // A null payload returns null before any type test. The flattening step in
            // ConvertToV7Flat later drops that key.
            if (valueV5.Value.ToObject() == null)
            {
                return val;
            }

            // Arrays are tested before the switch so they keep their element type.
            // Base255ArrayToFloat reads only int[] and float[] input.
            if (valueV5.Value.ToObject() is float[])
            {
                val = (float[])valueV5.Value.ToObject();
                return val;
            }

            if (valueV5.Value.ToObject() is double[])
            {
                val = (double[])valueV5.Value.ToObject();
                return val;
            }

            if (valueV5.Value.ToObject() is int[])
            {
                val = (int[])valueV5.Value.ToObject();
                return val;
            }

            // Ascii and String both become .NET strings. Rational values are cast rather than
            // converted, so the payload must already be that rational type, or the cast throws
            // InvalidCastException. Convert throws FormatException for a string it cannot parse
            // and OverflowException for a value outside the target range.
            switch (valueV5.Type)
            {
                case PropertyType.Ascii:
                    val = Convert.ToString(valueV5.Value.ToObject());
                    break;
                case PropertyType.Boolean:
                    val = Convert.ToBoolean(valueV5.Value.ToObject());
                    break;
                case PropertyType.Double:
                    val = Convert.ToDouble(valueV5.Value.ToObject());
                    break;
                case PropertyType.SByte:
                    val = Convert.ToSByte(valueV5.Value.ToObject());
                    break;
                case PropertyType.SInt32:
                    val = Convert.ToInt32(valueV5.Value.ToObject());
                    break;
                case PropertyType.SignedRational:
                    val = (SignedRational)valueV5.Value.ToObject();
                    break;
                case PropertyType.SInt16:
                    val = Convert.ToInt16(valueV5.Value.ToObject());
                    break;
                case PropertyType.Float:
                    val = Convert.ToSingle(valueV5.Value.ToObject());
                    break;
                case PropertyType.Unknown:
                case PropertyType.Undefined:
                    // Unknown and Undefined keep the payload exactly as stored, with no coercion.
                    val = valueV5.Value.ToObject();
                    break;
                case PropertyType.Byte:
                    val = Convert.ToByte(valueV5.Value.ToObject());
                    break;
                case PropertyType.UInt32:
                    val = Convert.ToUInt32(valueV5.Value.ToObject());
                    break;
                case PropertyType.UnsignedRational:
                    val = (UnsignedRational)valueV5.Value.ToObject();
                    break;
                case PropertyType.UInt16:
                    val = Convert.ToUInt16(valueV5.Value.ToObject());
                    break;
                case PropertyType.String:
                    val = Convert.ToString(valueV5.Value.ToObject());
                    break;
            }

            return val;
        }

        /// <summary>
        /// Fills the rule table. Each entry pairs a dotted v5 name with a v6 group and key, and
        /// gives a conversion for each direction. Order matters. Several v5 names share one v6
        /// target, and in the v5-to-v6 pass the entry added later wins when both properties exist.
        /// In the v6-to-v5 pass, every entry sharing that target creates its own v5 property from
        /// the same v6 value.
        /// </summary>
        private void BuildMap()
        {
            // Most entries use None in both directions, so the value passes unchanged, except that
            // ConvertValue widens a float[] to a double[].
            conversionMap.Add(new PresetItem("Exposure.Active", "Exposure", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Exposure.Bias", "Exposure", "Bias", RangeConversionType.None, RangeConversionType.None));
            // A v5 name can land in a v6 group of a different name. Here HiliteRecovery.Mode
            // becomes the Exposure group's AutoMode key, with an enum/string conversion each way.
            conversionMap.Add(new PresetItem("HiliteRecovery.Mode", "Exposure", "AutoMode", RangeConversionType.ExposureAutoModeTypeEnumToString, RangeConversionType.ExposureAutoModeTypeStringToEnum));
            conversionMap.Add(new PresetItem("WhiteBalance.Active", "WhiteBalanceRaw", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("WhiteBalance.Raw.Temperature", "WhiteBalanceRaw", "Temperature", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("WhiteBalance.Raw.TemperatureAuto", "WhiteBalanceRaw", "TemperatureAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("WhiteBalance.Raw.Tint", "WhiteBalanceRaw", "Tint", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("WhiteBalance.Raw.TintAuto", "WhiteBalanceRaw", "TintAuto", RangeConversionType.None, RangeConversionType.None));
            // The white balance preset uses an enum-to-string conversion forward and
            // string-to-enum back. EnsurePresetV7Compatible can later overwrite the flat
            // WhiteBalanceRawPreset with ManualTemp.
            conversionMap.Add(new PresetItem("WhiteBalance.Raw.Preset", "WhiteBalanceRaw", "Preset", RangeConversionType.StringPresetIDEnumToString, RangeConversionType.StringPresetIDStringToEnum));
            conversionMap.Add(new PresetItem("WhiteBalance.Raw.PickedColor", "WhiteBalanceRaw", "Color", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Color.Rendering.Active", "ColorRendering", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Color.Modes.Active", "ColorMode", "Active", RangeConversionType.None, RangeConversionType.None));
            // IntToFloat forward and FloatToInt back: 75 becomes 75f, and 74.5f comes back as 74,
            // because Convert.ToInt32 rounds halves to the even neighbour.
            conversionMap.Add(new PresetItem("Color.BlendPercent", "ColorRendering", "Intensity", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Color.Rendering", "ColorRendering", "Type", RangeConversionType.ColorRenderingTypeEnumToString, RangeConversionType.ColorRenderingTypeStringToEnum));
            conversionMap.Add(new PresetItem("Color.Rendering.DesatureColorIntent", "ColorRendering", "Intent", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            // Color.ContrastMode and Color.ContrastCursor both target ColorMode Contrast. When
            // both v5 properties exist, the cursor entry, added later, overwrites the converted
            // mode value. Going back, both v5 names are created from the same v6 value, each
            // through its own reverse conversion.
            conversionMap.Add(new PresetItem("Color.ContrastMode", "ColorMode", "Contrast", RangeConversionType.ColorContrastModeEnumToFloat, RangeConversionType.ColorContrastModeFloatToEnum));
            conversionMap.Add(new PresetItem("Color.ContrastCursor", "ColorMode", "Contrast", RangeConversionType.None, RangeConversionType.None));
            // Same sharing as the contrast pair: SaturationCursor, added later, overwrites the
            // converted SaturationMode in ColorMode Saturation when both are present.
            conversionMap.Add(new PresetItem("Color.SaturationMode", "ColorMode", "Saturation", RangeConversionType.ColorSaturationModeEnumToFloat, RangeConversionType.ColorSaturationModeFloatToEnum));
            conversionMap.Add(new PresetItem("Color.SaturationCursor", "ColorMode", "Saturation", RangeConversionType.None, RangeConversionType.None));
            // Sepia.Toning and Color.NatureMode both write ColorMode Style, so the nature mode
            // wins when both exist. ColorModeStyleV5toV6Conversion runs after the table pass with
            // the property source.
            conversionMap.Add(new PresetItem("Sepia.Toning", "ColorMode", "Style", RangeConversionType.BWSepiaTransformsEnumToString, RangeConversionType.BWSepiaTransformsStringToEnum));
            conversionMap.Add(new PresetItem("Color.NatureMode", "ColorMode", "Style", RangeConversionType.ColorNatureModeEnumToString, RangeConversionType.ColorNatureModeStringToEnum));
            conversionMap.Add(new PresetItem("Sepia.Toning.BlendPercent", "ColorMode", "StyleIntensity", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            // Color.Rendering and Color.CustomMode share ColorRendering Type, and the custom mode,
            // added later, overwrites when both exist. CustomConversion copies its raw value, and
            // ColorCustomModeV5toV6Conversion runs after the table pass.
            conversionMap.Add(new PresetItem("Color.CustomMode", "ColorRendering", "Type", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Color.FilterMode", "ColorMode", "Filter", RangeConversionType.ColorFilterModeEnumToString, RangeConversionType.ColorFilterModeStringToEnum));
            conversionMap.Add(new PresetItem("Color.FilterMode.BlendPercent", "ColorMode", "FilterIntensity", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            // The ICC profile path is encoded to UTF-8 and decoded back. A well-formed string
            // comes back equal to the input, unpaired surrogates come back as U+FFFD, and a
            // non-string value becomes null.
            conversionMap.Add(new PresetItem("Color.ICCProfilePath", "ColorRendering", "ICCProfile", RangeConversionType.UTF16toUTF8, RangeConversionType.UTF8toUTF16));
            conversionMap.Add(new PresetItem("MPCB.Active", "MultiPointColorBalance", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("MPCB.PreserveWB", "MultiPointColorBalance", "PreserveWB", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("MPCB.Intensity", "MultiPointColorBalance", "Intensity", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.RemoveDeadPixels", "Noise", "DeadPixelActive", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("WhiteBalance.RGB.Temperature", "WhiteBalanceRGB", "Temperature", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("WhiteBalance.RGB.PickColor", "WhiteBalanceRGB", "Color", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Blur.Active", "Blur", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Blur.Strength", "Blur", "Intensity", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Blur.UseCAF", "Blur", "ActiveAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Blur.HighFrequency", "Blur", "Details", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.Active", "Noise", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.LuminanceDenoiseIntensity", "Noise", "Luminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.LuminanceDenoiseIntensity.Auto", "Noise", "LuminanceAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.LuminanceContrastDenoiseIntensity", "Noise", "LuminanceContrast", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.LuminanceContrastDenoiseIntensity.Auto", "Noise", "LuminanceContrastAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.RemoveColorMoire", "Noise", "RemoveMoire", RangeConversionType.None, RangeConversionType.None));
            // The three Converted_Noise entries, like Converted_Vignetting and
            // Converted_Distortion below, keep v5 values that have no regular v6 key. They survive
            // ConvertToV7Flat and Loadv6Sidecar, but FilterSidecarKeys drops them from loaded
            // presets.
            conversionMap.Add(new PresetItem("Denoise.LuminanceDenoiseRGBNoCalib", "Converted_Noise", "LuminanceDenoiseRGBNoCalib", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.ChrominanceDenoiseRGBNoCalib", "Converted_Noise", "ChrominanceDenoiseRGBNoCalib", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.DesaturationRGBNoCalib", "Converted_Noise", "DesaturationRGBNoCalib", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Vignetting.Active", "Vignetting", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Vignetting.Type", "Vignetting", "Type", RangeConversionType.VignettingTypeEnumToString, RangeConversionType.VignettingTypeStringToEnum));
            // The vignetting corner goes only to Converted_Vignetting.
            // VignettingCornerV5toV6Conversion runs after the table pass with the property source.
            conversionMap.Add(new PresetItem("Vignetting.Corner", "Converted_Vignetting", "Corner", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Vignetting.Strength.Auto", "Vignetting", "IntensityAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Vignetting.MidField", "Vignetting", "MidFieldIntensity", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Vignetting.Clipping", "Vignetting", "Clipping", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Vignetting.Clipping.Auto", "Vignetting", "ClippingAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Dust.Active", "Dust", "Active", RangeConversionType.None, RangeConversionType.None));
            // The dust targets are copied as they are here. DustTargetsV5toV6Conversion runs after
            // the table pass with the property source.
            conversionMap.Add(new PresetItem("Dust.Targets", "Dust", "Targets", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Distortion.Distortion.Active", "Distortion", "Active", RangeConversionType.None, RangeConversionType.None));
            // Distortion.Type appears twice, so one v5 value is written both to Distortion Type
            // and to Converted_Distortion Type. In the reverse pass, both entries target the v5
            // name Distortion.Type, so Create is called for that name once for each of the two v6
            // keys present.
            conversionMap.Add(new PresetItem("Distortion.Type", "Distortion", "Type", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Distortion.Type", "Converted_Distortion", "Type", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Distortion.ManualStrength.Barrel", "Converted_Distortion", "ManualStrengthBarrel", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Distortion.Strength", "Distortion", "Intensity", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("KeepRatio.Active", "Distortion", "KeepRatio", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Chromatic.Active", "ChromaticAberration", "LateralActive", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Anamorphose.Active", "Anamorphosis", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Anamorphose.Radial", "Anamorphosis", "Radial", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Anamorphose.Horizontal", "Anamorphosis", "Horizontal", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Anamorphose.Vertical", "Anamorphosis", "Vertical", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Anamorphose.Type", "Anamorphosis", "Type", RangeConversionType.AnamorphosisTypeEnumToString, RangeConversionType.AnamorphosisTypeStringToEnum));
            conversionMap.Add(new PresetItem("Distortion.Focus", "Distortion", "Focus", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Distortion.FocusRange", "Distortion", "FocusRange", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Distortion.Focal", "Distortion", "Focal", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Distortion.RotationAmbiguity", "Distortion", "RotationAmbiguity", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.ChrominanceDenoiseIntensity", "Noise", "Chrominance", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Denoise.ChrominanceDenoiseIntensity.Auto", "Noise", "ChrominanceAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Denoise.DesaturationIntensity", "Noise", "Saturation", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Denoise.DesaturationIntensity.Auto", "Noise", "SaturationAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Active", "Lighting", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.AutoMode", "Lighting", "AutoMode", RangeConversionType.LightingAutoModeEnumToString, RangeConversionType.LightingAutoModeStringToEnum));
            conversionMap.Add(new PresetItem("Lighting.Intensity", "Lighting", "Intensity", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Lighting.IntensityAuto", "Lighting", "IntensityAuto", RangeConversionType.None, RangeConversionType.None));
            // WhitePoint and BlackPoint use FloatToInt forward and IntToFloat back, so 12.6f
            // becomes 13 in v6 and 13 becomes 13f in v5.
            conversionMap.Add(new PresetItem("Lighting.WhitePoint", "Lighting", "WhitePoint", RangeConversionType.FloatToInt, RangeConversionType.IntToFloat));
            conversionMap.Add(new PresetItem("Lighting.BlackPoint", "Lighting", "BlackPoint", RangeConversionType.FloatToInt, RangeConversionType.IntToFloat));
            conversionMap.Add(new PresetItem("Lighting.BlackWhitePoint.Auto", "Lighting", "BlackAndWhitePointAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Gamma", "Lighting", "Gamma", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Gamma.Auto", "Lighting", "GammaAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Radius", "Lighting", "Radius", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Radius.Auto", "Lighting", "RadiusAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Global", "Lighting", "ContrastGlobal", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Global.Auto", "Lighting", "ContrastGlobalAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Local", "Lighting", "ContrastLocal", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.Local.Auto", "Lighting", "ContrastLocalAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.PreserveShadowPercentage.Auto", "Lighting", "ShadowPreservationAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Lighting.PreserveShadowPercentage", "Lighting", "ShadowPreservation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("AntiAC.Active", "ChromaticAberration", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("AntiAC.Size", "ChromaticAberration", "Size", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("AntiAC.Size.Auto", "ChromaticAberration", "SizeAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("AntiAC.Intensity", "ChromaticAberration", "Intensity", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("AntiAC.Intensity.Auto", "ChromaticAberration", "IntensityAuto", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("AntiAC.PurpleActive", "ChromaticAberration", "PurpleActive", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ToneCurve.Active", "ToneCurve", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ToneCurve.Master.Gamma", "ToneCurve", "MasterGamma", RangeConversionType.None, RangeConversionType.None));
            // Each tone curve point list passes through Base255ArrayToFloat forward and
            // BaseFloatArrayTo255 back. The leading count element is removed going to v6 and
            // restored coming back.
            conversionMap.Add(new PresetItem("ToneCurve.Master.Points", "ToneCurve", "MasterPoints", RangeConversionType.Base255ArrayToFloat, RangeConversionType.BaseFloatArrayTo255));
            conversionMap.Add(new PresetItem("ToneCurve.Red.Gamma", "ToneCurve", "RedGamma", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ToneCurve.Red.Points", "ToneCurve", "RedPoints", RangeConversionType.Base255ArrayToFloat, RangeConversionType.BaseFloatArrayTo255));
            conversionMap.Add(new PresetItem("ToneCurve.Green.Gamma", "ToneCurve", "GreenGamma", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ToneCurve.Green.Points", "ToneCurve", "GreenPoints", RangeConversionType.Base255ArrayToFloat, RangeConversionType.BaseFloatArrayTo255));
            conversionMap.Add(new PresetItem("ToneCurve.Blue.Gamma", "ToneCurve", "BlueGamma", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ToneCurve.Blue.Points", "ToneCurve", "BluePoints", RangeConversionType.Base255ArrayToFloat, RangeConversionType.BaseFloatArrayTo255));
            conversionMap.Add(new PresetItem("HSL.Vibrancy", "Vibrancy", "Intensity", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Vibrancy.Active", "Vibrancy", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.Active", "HSL", "Active", RangeConversionType.None, RangeConversionType.None));
            // The HSL cursor names use a row.column pair, with rows 0 to 6 and columns 0 to 2. The
            // v6 keys spell out the meaning: row 0 is master, rows 1 to 6 are red, yellow, green,
            // cyan, blue and magenta, and columns 0, 1 and 2 are hue, saturation and luminance.
            conversionMap.Add(new PresetItem("HSL.Cursors.0.0", "HSL", "MasterHue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.0.1", "HSL", "MasterSaturation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.0.2", "HSL", "MasterLuminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.1.0", "HSL", "RedHue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.1.1", "HSL", "RedSaturation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.1.2", "HSL", "RedLuminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.2.0", "HSL", "YellowHue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.2.1", "HSL", "YellowSaturation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.2.2", "HSL", "YellowLuminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.3.0", "HSL", "GreenHue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.3.1", "HSL", "GreenSaturation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.3.2", "HSL", "GreenLuminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.4.0", "HSL", "CyanHue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.4.1", "HSL", "CyanSaturation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.4.2", "HSL", "CyanLuminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.5.0", "HSL", "BlueHue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.5.1", "HSL", "BlueSaturation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.5.2", "HSL", "BlueLuminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.6.0", "HSL", "MagentaHue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.6.1", "HSL", "MagentaSaturation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("HSL.Cursors.6.2", "HSL", "MagentaLuminance", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("UnsharpMask.Active", "UnsharpMask", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("UnsharpMask.Radius", "UnsharpMask", "Radius", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("UnsharpMask.Amount", "UnsharpMask", "Intensity", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("UnsharpMask.Threshold", "UnsharpMask", "Threshold", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Keystoning.Active", "Keystoning", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Keystoning.RotationH", "Keystoning", "UpDown", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Keystoning.RotationV", "Keystoning", "LeftRight", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Keystoning.RotationPlan", "Keystoning", "Horizon", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Keystoning.Zoom", "Keystoning", "Scale", RangeConversionType.None, RangeConversionType.None));
            // The horizontal/vertical ratio goes IntToFloat forward and FloatToInt back, so a
            // fractional v6 ratio rounds half to even on return.
            conversionMap.Add(new PresetItem("Keystoning.RatioXY", "Keystoning", "HVRatio", RangeConversionType.IntToFloat, RangeConversionType.FloatToInt));
            conversionMap.Add(new PresetItem("Keystoning.Mode", "Keystoning", "Mode", RangeConversionType.KeystoningModeEnumToString, RangeConversionType.KeystoningModeStringToEnum));
            // All eight corner coordinates target Keystoning Points, each overwriting the previous
            // one. The v5-to-v6 pass also collects them by v5 name into cropPoints, which
            // KeystoningV5toV6Conversion receives after the table pass.
            conversionMap.Add(new PresetItem("Keystoning.Points.0.x", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.Points.0.y", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.Points.1.x", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.Points.1.y", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.Points.2.x", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.Points.2.y", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.Points.3.x", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.Points.3.y", "Keystoning", "Points", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Keystoning.KeepCentered", "Keystoning", "KeepCenter", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Crop.Active", "Crop", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Crop.AutoCropActivated", "Crop", "Auto", RangeConversionType.None, RangeConversionType.None));
            // Crop.Ratio and Crop.CropRatioFixed share Crop Ratio. The fixed entry, added later,
            // overwrites the converted rational when both exist, and
            // CropRatioFixedV5toV6Conversion runs after the table pass with the property source.
            conversionMap.Add(new PresetItem("Crop.Ratio", "Crop", "Ratio", RangeConversionType.RationalToFloat, RangeConversionType.FloatToRational));
            conversionMap.Add(new PresetItem("Crop.CropRatioFixed", "Crop", "Ratio", RangeConversionType.CustomConversion, RangeConversionType.CustomConversion));
            conversionMap.Add(new PresetItem("Crop.NormalizedRectangle", "Crop", "Rect", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Grain.Active", "Grain", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Grain.Type", "Grain", "Type", RangeConversionType.ColorRenderingTypeEnumToString, RangeConversionType.ColorRenderingTypeStringToEnum));
            conversionMap.Add(new PresetItem("Grain.Intensity", "Grain", "Intensity", RangeConversionType.None, RangeConversionType.None));
            // The grain size percent is divided by 20 going to v6 and multiplied by 20 coming
            // back: 50 becomes 2.5, and 2.5 becomes 50u.
            conversionMap.Add(new PresetItem("Grain.GrainSizePercent", "Grain", "Size", RangeConversionType.GrainSizePercentDivBy20, RangeConversionType.GrainSizePercentMultBy20));
            conversionMap.Add(new PresetItem("Grain.Format", "Grain", "FilmFormat", RangeConversionType.FilmFormatEnumToString, RangeConversionType.FilmFormatStringToEnum));
            conversionMap.Add(new PresetItem("Grain.GrainSizePercent.Auto", "Grain", "SizeAuto", RangeConversionType.None, RangeConversionType.None));
            // Everything mapped to the Output group reaches the flat dictionary under an Output
            // prefix, which FilterSidecarKeys removes from loaded presets.
            conversionMap.Add(new PresetItem("Output.Size", "Output", "Size", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("Output.SizeCustomUnit", "Output", "SizeUnit", RangeConversionType.ImageSizeUnitEnumToString, RangeConversionType.ImageSizeUnitStringToEnum));
            conversionMap.Add(new PresetItem("Output.DPICustom", "Output", "Resolution", RangeConversionType.None, RangeConversionType.None));
            // ICC.OutputICC and ICC.OutputICCFile both write Output ICCProfile. The file entry
            // comes second and wins, unless its value is noFile, which the v5-to-v6 pass skips so
            // that the profile type stays.
            conversionMap.Add(new PresetItem("ICC.OutputICC", "Output", "ICCProfile", RangeConversionType.ICCProfileTypeEnumToString, RangeConversionType.ICCProfileTypeStringToEnum));
            conversionMap.Add(new PresetItem("ICC.OutputICCFile", "Output", "ICCProfile", RangeConversionType.UTF16toUTF8, RangeConversionType.UTF16toUTF8));
            // These three User entries go to the Output group, not to a User group, so they leave
            // loaded presets under the Output prefix.
            conversionMap.Add(new PresetItem("User.ElectedCAF", "Output", "ProfileID", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("User.YNP", "Output", "YNP", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("User.Ranking", "Output", "Ranking", RangeConversionType.None, RangeConversionType.None));
            // User.Rotation lands in group User and is dropped by FilterSidecarKeys. Load.Rotation
            // uses group Load and is kept, with the same rotation conversions.
            conversionMap.Add(new PresetItem("User.Rotation", "User", "Rotation", RangeConversionType.RotationEnumToInt, RangeConversionType.RotationIntToEnum));
            conversionMap.Add(new PresetItem("Load.Rotation", "Load", "Rotation", RangeConversionType.RotationEnumToInt, RangeConversionType.RotationIntToEnum));
            conversionMap.Add(new PresetItem("User.Snapshot", "Output", "Snapshot", RangeConversionType.None, RangeConversionType.None));
            // The two Exif entries use group UserExif, the only User-prefixed group that
            // FilterSidecarKeys keeps.
            conversionMap.Add(new PresetItem("User.Exif.Author", "UserExif", "Author", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("User.Exif.Copyright", "UserExif", "Copyright", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ArtisticVignetting.Active", "ArtisticVignetting", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ArtisticVignetting.CornerAttenuation", "ArtisticVignetting", "CornerAttenuation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ArtisticVignetting.MidFieldAttenuation", "ArtisticVignetting", "MidFieldAttenuation", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ArtisticVignetting.Roundness", "ArtisticVignetting", "Roundness", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ArtisticVignetting.Transition", "ArtisticVignetting", "Transition", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ChannelMixer.Active", "ChannelMixer", "Active", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ChannelMixer.Cursor.Red", "ChannelMixer", "Red", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ChannelMixer.Cursor.Yellow", "ChannelMixer", "Yellow", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ChannelMixer.Cursor.Green", "ChannelMixer", "Green", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ChannelMixer.Cursor.Cyan", "ChannelMixer", "Cyan", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ChannelMixer.Cursor.Blue", "ChannelMixer", "Blue", RangeConversionType.None, RangeConversionType.None));
            conversionMap.Add(new PresetItem("ChannelMixer.Cursor.Magenta", "ChannelMixer", "Magenta", RangeConversionType.None, RangeConversionType.None));
        }

        /// <summary>
        /// Builds the nested v6 preset in one pass over the rule table, then passes the partial
        /// result to the Conversions helpers for fields that need more than a per-key rule. Only v5
        /// names present in the source produce output. Groups are created as needed, so after the
        /// table pass a v6 group exists only if at least one of its rules matched.
        /// </summary>
        private Dictionary<string, object> ConvertFromV5toV6(PropertySource propertySource)
        {
            var presetV6 = new Dictionary<string, object>();
            // Collects each keystoning coordinate under its v5 name, for example
            // Keystoning.Points.2.y, for the keystoning helper.
            var cropPoints = new Dictionary<string, Double>();
            // Stays false unless WhiteBalance.Active is present. It is passed to the white balance
            // helper after the loop.
            bool whiteBalanceActive = false;

            foreach (var rule in conversionMap)
            {
                string nameV5 = rule.NameV5;
                // The property is read before the presence check, but its value is used only when
                // the name is in Names.
                IProperty valueV5 = propertySource[nameV5];

                if (propertySource.Names.Contains(nameV5))
                {
                    string nameV6 = rule.NameV6;
                    string groupV6 = rule.GroupV6;

                    Dictionary<string, object> existingGroup = null;  

                    // The group is looked up twice. This copy is used only when the group is new,
                    // while the later branch reads the stored group again and writes into it.
                    if (presetV6.ContainsKey(groupV6))
                    {
                        existingGroup = (Dictionary<string, object>)presetV6[groupV6];
                    }

                    if (existingGroup == null)
                    {
                        existingGroup = new Dictionary<string, object>();
                    }

                    // Two steps: GetV6Type turns the property into a plain value, then the rule's
                    // forward conversion adjusts its type or range, for example 75 to 75f under
                    // IntToFloat.
                    object val = GetV6Type(valueV5);
                    val = ConvertValue(nameV5, val, rule.ConversionTypeV5toV6);

                    // A substring test on the v5 name, so all eight Keystoning.Points.N.x and .y
                    // entries match. The CustomConversion value must convert to double.
                    if (nameV5.Contains("Keystoning.Points."))
                    {
                        cropPoints.Add(nameV5, Convert.ToDouble(val));
                    }

                    // Only the WhiteBalance.Active rule matches, because no other v5 name in the
                    // table contains this text. The flag is taken from the converted value.
                    if (nameV5.Contains("WhiteBalance.Active"))
                    {
                        whiteBalanceActive = Convert.ToBoolean(val);
                    }

                    // An output ICC file of noFile is not stored, so any earlier ICC.OutputICC
                    // value in Output ICCProfile stays. The check comes after the point and white
                    // balance capture, so those still see the value.
                    if (nameV5.Contains(("ICC.OutputICCFile")) && (val.ToString() == "noFile"))
                    {
                        continue;
                    }

                    // If the group exists, the key is replaced or added in place, which is how a
                    // later rule overwrites an earlier one with the same target. Otherwise the new
                    // group is stored together with its first key.
                    if (presetV6.ContainsKey(groupV6))
                    {
                        Dictionary<string, object> localExistingGroup = (Dictionary<string, object>)presetV6[groupV6];
                        if (localExistingGroup.ContainsKey(nameV6))
                        {
                            localExistingGroup[nameV6] = val;
                        }
                        else
                        {
                            localExistingGroup.Add(nameV6, val);
                        }
                    }
                    else
                    {
                        existingGroup.Add(nameV6, val);
                        presetV6.Add(groupV6, existingGroup);
                    }
                }
            }

            // The helpers run after the whole table pass and see every key it wrote. Some take
            // values gathered during the loop (the corner points and the white balance flag), and
            // the others read the original property source.
            Conversions.KeystoningV5toV6Conversion(presetV6, cropPoints);
            Conversions.MultiPointColorBalanceV5toV6Conversion(propertySource, presetV6);
            Conversions.DustTargetsV5toV6Conversion(propertySource, presetV6);
            Conversions.WhiteBalanceActiveV5toV6Conversion(presetV6, whiteBalanceActive);
            Conversions.ColorCustomModeV5toV6Conversion(propertySource, presetV6);
            Conversions.VignettingCornerV5toV6Conversion(propertySource, presetV6);
            Conversions.CropRatioFixedV5toV6Conversion(propertySource, presetV6);
            Conversions.ColorModeStyleV5toV6Conversion(propertySource, presetV6);
            Conversions.DistortionTypeV5toV6Conversion(propertySource, presetV6);
            Conversions.WhiteBalanceRGBTemperatureV5toV6Conversion(propertySource, presetV6);
            Conversions.WhiteBalanceRGBModeV5toV6Conversion(propertySource, presetV6);

            return presetV6;
        }

        /// <summary>
        /// Patches the flat v7 dictionary in place. Each check uses joined keys. The (bool) and
        /// (string) casts require the stored values to have those types, or they throw
        /// InvalidCastException.
        /// </summary>
        private void EnsurePresetV7Compatible(Dictionary<string, object> presetV7)
        {
            //Since we remove this choice from the GUI, we need to disable manual WB when in Auto mode
            if (presetV7.ContainsKey("WhiteBalanceRawTemperatureAuto") &&
                presetV7.ContainsKey("WhiteBalanceRawTintAuto"))
            {
                bool isTempAuto = (bool)presetV7["WhiteBalanceRawTemperatureAuto"];
                bool isTintAuto = (bool)presetV7["WhiteBalanceRawTintAuto"];

                // Any manual axis forces full manual mode. For example, with temperature auto true
                // and tint auto false, both flags become false and the preset becomes ManualTemp.
                // Only when both flags are true is the white balance left as read.
                if (!isTempAuto || !isTintAuto)
                {
                    presetV7["WhiteBalanceRawPreset"] = "ManualTemp";
                    presetV7["WhiteBalanceRawTemperatureAuto"] = false;
                    presetV7["WhiteBalanceRawTintAuto"] = false;
                }
            }
            
            //Since we remove this choice from the GUI, we have to activate blur when in Auto mode)
            if (presetV7.ContainsKey("BlurActive") &&
                presetV7.ContainsKey("BlurActiveAuto")
                && ((bool)presetV7["BlurActive"] && (bool) presetV7["BlurActiveAuto"]))
            {
                // Reached only when BlurActive and BlurActiveAuto both exist and are true. The
                // else branch writes false in every other case, including presets with no Blur
                // keys, so the flat result always contains BlurActiveAuto.
                presetV7["BlurActiveAuto"] = true;
            }
            else
            {
                presetV7["BlurActiveAuto"] = false;
            }

            if (presetV7.ContainsKey("UnsharpMaskActive") &&
                !presetV7.ContainsKey("UnsharpMaskActiveAuto"))
            {
                // A present UnsharpMaskActive without an auto flag gets UnsharpMaskActiveAuto set
                // to false. No rule in the table writes that key.
                presetV7["UnsharpMaskActiveAuto"] = false;
            }

            if (presetV7.ContainsKey("ColorModeFilter") &&
                ((string)presetV7["ColorModeFilter"] != "Original") &&
                !presetV7.ContainsKey("ColorModeFilterIntensity"))
            {
                // A filter other than Original with no stored intensity gets full intensity 100f.
                // A filter of Original, or an intensity already present, leaves the dictionary
                // unchanged.
                presetV7["ColorModeFilterIntensity"] = 100f;
            }

            if (presetV7.ContainsKey("ColorModeStyle") &&
                ((string)presetV7["ColorModeStyle"] != "Original") &&
                !presetV7.ContainsKey("ColorModeStyleIntensity"))
            {
                // The style gets the same default: a style other than Original with no intensity
                // gets 100f. ColorModeStyle must hold a string.
                presetV7["ColorModeStyleIntensity"] = 100f;
            }
        }

        /// <summary>
        /// Rebuilds a v5 property source from the nested v6 preset. The table pass creates one
        /// property per rule whose group and key are both present, typed from the converted value
        /// by GetV5Type. Helpers then handle the CustomConversion fields and values that depend on
        /// several keys. Rules that share a v6 key each create their own v5 property from the same
        /// v6 value.
        /// </summary>
        private PropertySource ConvertFromV6toV5(Dictionary<string, object> presetV6)
        {
            var v5PropertySource = new PropertySource();

            foreach (var rule in conversionMap)
            {
                string nameV6 = rule.NameV6;
                string groupV6 = rule.GroupV6;
                string nameV5 = rule.NameV5;
                object val = null;
                Dictionary<string, object> existingGroup = null;

                // A missing group or key skips the rule silently, so a partial v6 preset yields a
                // property source with only the matching names.
                if (presetV6.ContainsKey(groupV6))
                {
                    existingGroup = (Dictionary<string, object>)presetV6[groupV6];

                    if (existingGroup.ContainsKey(nameV6))
                    {
                        val = existingGroup[nameV6];
                        // The key argument is empty here. The reverse conversion depends only on
                        // the value and the rule's type.
                        val = ConvertValue(string.Empty, val, rule.ConversiontypeV6toV5);

                        // The v5 type follows the converted value, not the rule, so FloatToInt
                        // yields SInt32, GrainSizePercentMultBy20 yields UInt32, and a null result
                        // yields Undefined.
                        var valueV5PropertyType = GetV5Type(val);
                        // The empty Dust targets table that the v5-to-v6 side writes is no PropertyValue;
                        // DustTargetsV6toV5Conversion below writes its v5 value.
                        v5PropertySource.Create(nameV5, valueV5PropertyType).Value = val is Dictionary<string, object> ? PropertyValue.Empty : new PropertyValue(val);
                    }
                }
            }

            // The helpers run after every table property exists. The last six calls either read
            // the nested preset or, for three of them, take only the property source and work on
            // properties the table pass created.
            Conversions.KeystoningV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.MultiPointColorBalanceV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.DustTargetsV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.WhiteBalanceActiveV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.ColorCustomModeV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.VignettingCornerV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.CropRatioFixedV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.ColorModeStyleV6toV5Conversion(v5PropertySource);
            Conversions.ColorContrastModeV6toV5Conversion(v5PropertySource);
            Conversions.OutputICCProfileV6toV5Conversion(v5PropertySource);
            Conversions.DistortionTypeV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.WhiteBalanceRGBTemperatureV6toV5Conversion(presetV6, v5PropertySource);
            Conversions.WhiteBalanceRGBModeV6toV5Conversion(presetV6, v5PropertySource);

            return v5PropertySource;
        }

        /// <summary>
        /// Applies one conversion kind to a single value and returns the result. Any kind without a
        /// case below returns null, as do the string conversions when given a non-string. The
        /// paired helper calls take a direction flag: true for the forward name of a pair
        /// (EnumToString, EnumToFloat, RationalToFloat, EnumToInt) and false for its reverse.
        /// </summary>
        private object ConvertValue(string key, object inValue, RangeConversionType conversionType)
        {
            object outValue = null;
            switch (conversionType)
            {
                case RangeConversionType.IntToFloat:
                    // Any IConvertible input works, for example 75 gives 75f. FloatToInt rounds
                    // halves to even, so 2.5f gives 2 and 3.5f gives 4, and values outside the int
                    // range throw OverflowException.
                    outValue = Convert.ToSingle(inValue);
                    break;
                case RangeConversionType.FloatToInt:
                    outValue = Convert.ToInt32(inValue);
                    break;
                case RangeConversionType.FloatMultBy100:
                    // 0.42 times 100 gives 42, and the division case does the inverse. Both return
                    // float.
                    outValue = Convert.ToSingle(inValue) * 100;
                    break;
                case RangeConversionType.FloatDivBy100:
                    outValue = Convert.ToSingle(inValue) / 100;
                    break;
                case RangeConversionType.Base255ArrayToFloat:
                    // Element 0 holds the point count, the same element BaseFloatArrayTo255 puts
                    // back, so it is skipped and the output is one element shorter. Example: int[]
                    // {3, 0, 128, 255} gives {0, 0.50196, 1.0}. The input must have at least one
                    // element, and arrays other than int[] or float[] leave a zero-filled result.
                    var length = ((Array)inValue).Length - 1;
                    double[] convertedArray = new double[length];

                    for (int i = 0; i < length; i++)
                    {
                        if (inValue is int[])
                        {
                            convertedArray[i] = Convert.ToDouble(((int[])inValue)[i + 1]) / 255;
                        }
                        else if (inValue is float[])
                        {
                            convertedArray[i] = Convert.ToDouble(((float[])inValue)[i + 1]) / 255;
                        }
                    }

                    outValue = convertedArray;
                    break;
                case RangeConversionType.BaseFloatArrayTo255:
                    // BaseFloatArrayTo255 reads the elements of any array, typed or object. The
                    // element count that the forward direction skips is put back as element 0, so
                    // the output is one element longer than the input.
                    var lengthF = ((Array)inValue).Length;
                    int[] convertedArray2 = new int[lengthF + 1];
                    convertedArray2[0] = lengthF;

                    for (int i = 0; i < lengthF; i++)
                    {
                        // Values are scaled by 255 and rounded half to even: {0, 0.5, 1} gives {3,
                        // 0, 128, 255}, because 127.5 rounds to 128. Each element must convert to
                        // float.
                        convertedArray2[i + 1] = Convert.ToInt32(Convert.ToSingle(((Array)inValue).GetValue(i)) * 255);
                    }

                    outValue = convertedArray2;
                    break;
                case RangeConversionType.StringToUnicode:

                    if (inValue is string)
                    {
                        // The result stays null unless the input is a string.
                        outValue = Conversions.ConvertAsciiToUnicode((string)inValue);
                    }

                    break;
                case RangeConversionType.UTF16toUTF8:
                    if (inValue is string) //C++ bytes string utf16
                    {
                        // Encoding to UTF-8 and decoding back returns an equal string for
                        // well-formed text, and unpaired surrogates come back as U+FFFD.
                        // Non-string input yields null.
                        outValue = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes((string)inValue)).ToString();
                    }

                    break;
                case RangeConversionType.UTF8toUTF16:
                    if (inValue is string) //C++ bytes string utf16
                    {
                        // The same UTF-8 round trip as the case above: an equal string for
                        // well-formed text, and null for non-string input.
                        outValue = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes((string)inValue));
                    }

                    break;
                case RangeConversionType.AnamorphosisTypeEnumToString:
                    // outValue is still null when it is passed to the helpers, and the result is
                    // whatever the helper returns.
                    outValue = Conversions.AnamorphosisTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.AnamorphosisTypeStringToEnum:
                    outValue = Conversions.AnamorphosisTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.ExposureAutoModeTypeEnumToString:
                    outValue = Conversions.ExposureAutoModeTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.ExposureAutoModeTypeStringToEnum:
                    outValue = Conversions.ExposureAutoModeTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.StringPresetIDEnumToString:
                    outValue = Conversions.StringPresetIDConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.StringPresetIDStringToEnum:
                    outValue = Conversions.StringPresetIDConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.ColorRenderingTypeEnumToString:
                    outValue = Conversions.ColorRenderingTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.ColorRenderingTypeStringToEnum:
                    outValue = Conversions.ColorRenderingTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.ColorContrastModeEnumToFloat:
                    outValue = Conversions.ColorContrastModeTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.ColorContrastModeFloatToEnum:
                    outValue = Conversions.ColorContrastModeTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.ColorSaturationModeEnumToFloat:
                    outValue = Conversions.ColorSaturationModeTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.ColorSaturationModeFloatToEnum:
                    outValue = Conversions.ColorSaturationModeTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.ColorNatureModeEnumToString:
                    outValue = Conversions.ColorNatureModeTypeConverter(inValue, outValue, true);
                    break;
                case RangeConversionType.ColorNatureModeStringToEnum:
                    outValue = Conversions.ColorNatureModeTypeConverter(inValue, outValue, false);
                    break;
                case RangeConversionType.ColorFilterModeEnumToString:
                    outValue = Conversions.ColorFilterModeTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.ColorFilterModeStringToEnum:
                    outValue = Conversions.ColorFilterModeTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.VignettingTypeEnumToString:
                    outValue = Conversions.VignettingTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.VignettingTypeStringToEnum:
                    outValue = Conversions.VignettingTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.DistortionTypeEnumToString:
                    outValue = Conversions.DistortionTypeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.DistortionTypeStringToEnum:
                    outValue = Conversions.DistortionTypeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.LightingAutoModeEnumToString:
                    outValue = Conversions.LightingAutoModeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.LightingAutoModeStringToEnum:
                    outValue = Conversions.LightingAutoModeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.KeystoningModeEnumToString:
                    outValue = Conversions.KeystoningModeConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.KeystoningModeStringToEnum:
                    outValue = Conversions.KeystoningModeConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.GrainSizePercentDivBy20:
                    // A grain size percent of 50 gives 2.5, returned as a double.
                    outValue = Convert.ToDouble(inValue) / 20;
                    break;
                case RangeConversionType.GrainSizePercentMultBy20:
                    // 2.5 gives 50 as a UInt32. The product is rounded half to even, and a result
                    // below zero after rounding throws OverflowException.
                    outValue = Convert.ToUInt32(Convert.ToSingle(inValue) * 20);
                    break;
                case RangeConversionType.FilmFormatEnumToString:
                    outValue = Conversions.FilmFormatConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.FilmFormatStringToEnum:
                    outValue = Conversions.FilmFormatConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.BWSepiaTransformsEnumToString:
                    outValue = Conversions.BWSepiaTransformsConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.BWSepiaTransformsStringToEnum:
                    outValue = Conversions.BWSepiaTransformsConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.ImageSizeUnitEnumToString:
                    outValue = Conversions.ImageSizeUnitConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.ImageSizeUnitStringToEnum:
                    outValue = Conversions.ImageSizeUnitConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.ICCProfileTypeEnumToString:
                    outValue = Conversions.ICCProfileConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.ICCProfileTypeStringToEnum:
                    outValue = Conversions.ICCProfileConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.FloatToRational:
                    // false selects the float-to-rational direction and true selects
                    // rational-to-float, matching the enum-pair convention above.
                    outValue = Conversions.RationalNumberConversion(inValue, outValue, false);
                    break;
                case RangeConversionType.RationalToFloat:
                    outValue = Conversions.RationalNumberConversion(inValue, outValue, true);
                    break;
                case RangeConversionType.RotationEnumToInt:
                    // Unlike the other helpers, RotationConversion takes no output argument. true
                    // converts enum to int, and false converts int to enum.
                    outValue = Conversions.RotationConversion(inValue, true);
                    break;
                case RangeConversionType.RotationIntToEnum:
                    outValue = Conversions.RotationConversion(inValue, false);
                    break;
                case RangeConversionType.CustomConversion:
                    // CustomConversion copies the value as it is. The matching Conversions helper,
                    // which runs after the table pass, handles the field.
                    outValue = inValue;
                    break;
                case RangeConversionType.None:
                    // None widens a float[] to a double[] element by element, so v6 arrays read
                    // from v5 float arrays are double[]. Everything else, including double[] and
                    // int[], is returned unchanged.
                    if (inValue is float[])
                    {
                        var count = ((Array)inValue).Length;
                        double[] convertedArray3 = new double[count];

                        for (int i = 0; i < count; i++)
                        {
                            convertedArray3[i] = Convert.ToDouble(((float[])inValue)[i]);
                        }

                        outValue = convertedArray3;
                    } else
                    {
                        outValue = inValue;
                    }
                    break;

            }

            return outValue;
        }
    }
}
