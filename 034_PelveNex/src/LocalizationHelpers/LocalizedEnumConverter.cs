using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Linq;
using System.Runtime.InteropServices;

namespace PelveNex.LocalizationHelpers
{
    /// <summary>
    /// Class to manage Enum localization.
    /// Use the specified satellites assemblies to get the localization files.
    /// If a description cannot be found in resx, it will dig in the LocalizableEnum attribute.
    /// 
    /// ##**Example :**##
    /// <code>
    ///     paramEnumEditor.DataContext = LocalizedEnumConverter.GetEnumDescription(param.Value as Enum);
    /// </code>
    /// </summary>
    /// <example>
    /// 
    /// 
    ///     // authorize localization for the annotation EffectTypeEnum
    ///     [TypeConverter(typeof(LocalizedEnumConverter))]
    ///     public enum EffectTypeEnum {
    ///         [LocalizableEnum("Denoising")]
    ///         Denoising,
    ///         [LocalizableEnum("Lens sharpness")]
    ///         LensSharpness,
    ///         [LocalizableEnum("Color chromatic aberration")]
    ///         ColorChromaticAberration,
    ///         [LocalizableEnum("Micro contrast")]
    ///         MicroContrast,
    ///         [LocalizableEnum("Optics Pro UniWB")]
    ///         OpticsProUniWB,
    ///         [LocalizableEnum("Lens softness")]
    ///         LensSoftness,
    ///         [LocalizableEnum("Vignetting")]
    ///         Vignetting,
    ///         [LocalizableEnum("Geometry")]
    ///         Geometry,
    ///         [LocalizableEnum("Demosaicing")]
    ///         Demosaicing,
    ///         [LocalizableEnum("Denoising high ISO")]
    ///         DenoisingHighISO,
    ///         [LocalizableEnum("User")]
    ///         User
    ///     }
    /// 
    ///     // specify a converter
    ///     namespace LandeZa.DocAndLibs.Localization
    ///     {
    ///         public class SettingsLocalizedEnumConverter : LocalizedEnumConverter
    ///         {
    ///             public SettingsLocalizedEnumConverter(Type t)
    ///                 : base(t)
    ///             {
    ///             }
    /// 
    ///             public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    ///             {
    ///                 return base.ConvertFrom(SupportedLocalizedEnumConverterPlugin.Assemblies, context, culture, value);
    ///             }
    /// 
    ///             public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    ///             {
    ///                 return base.ConvertTo(SupportedLocalizedEnumConverterPlugin.Assemblies, context, culture, value, destinationType);
    ///             }
    ///             
    ///             public class SupportedLocalizedEnumConverterPlugin
    ///             {
    ///                 public static readonly Assembly[] Assemblies = new[]
    ///                 {
    ///                     // doctorplugin containing the SettingsOrder Enum
    ///                     typeof (EnumViewer.SettingsOrder).Assembly,
    ///                     // doclib containing the SettingsOrder Enum
    ///                     typeof (StdTags.ProcessingTag).Assembly,
    ///                     // active plugin
    ///                 }
    ///                 .SelectMany(a=>LocalizationToolbox.GetSatellitesAssemblies(a))
    ///                 .ToArray();
    ///             }
    ///         }
    /// 
    ///     }       
    /// </example>
    public class LocalizedEnumConverter : EnumConverter
    {
        /// <summary>
        /// Dictionary of values to keep cache description values according to enum values.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> EnumDescriptionCache = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Stores Enum type information.
        /// </summary>
        private readonly Type enumType;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="t">The Enum type information.</param>
        public LocalizedEnumConverter(Type t)
            : base(t)
        {
            enumType = t;
        }

        /// <summary>
        /// Gets the description for the specified enum value.
        /// </summary>
        /// <param name="value">The enum value.</param>
        /// <param name="flagsSeparator">[Optional] Give the separator for flags.</param>
        /// <returns>Enum description</returns>
        public static string GetEnumDescription(Enum value, [Optional] String flagsSeparator)
        {
            FlagsAttribute[] attributes = (FlagsAttribute[])value.GetType().GetCustomAttributes(typeof(FlagsAttribute), false);
            var assembly = Assembly.GetAssembly(value.GetType());
            // A [Flags] enum is described per set bit and joined with flagsSeparator. A null
            // separator then just concatenates the descriptions.
            if (attributes.Length != 0)
            {
                // Enum contains FlagsAttribute
                return GetFlagEnumDescription(value, LocalizationToolbox.GetSatellitesAssemblies(assembly), flagsSeparator);
            }
            return GetEnumDescription(value, LocalizationToolbox.GetSatellitesAssemblies(assembly));
        }

        /// <summary>
        /// Gets the description for the specified enum value.
        /// </summary>
        /// <param name="enumType">Type of the enum to get the description.</param>
        /// <param name="value">The enum value.</param>
        /// <returns>Enum description</returns>
        public static string GetEnumDescription(Type enumType, string value)
        {
            var assembly = Assembly.GetAssembly(enumType);
            return GetEnumDescription(enumType, value, LocalizationToolbox.GetSatellitesAssemblies(assembly));
        }

        /// <summary>
        /// Gets the description for the specified enum value using the specified satellites assemblies.
        /// </summary>
        /// <param name="enumType">Type of the enum to get the description.</param>
        /// <param name="value">The enum value.</param>
        /// <param name="satellitesAssemblies">The satellites assemblies to look at first.</param>
        /// <returns>The localized description.</returns>
        public static string GetEnumDescription(Type enumType, string value, Assembly[] satellitesAssemblies)
        {
            // Satellites are tried in array order and the first non-null string wins. A missing
            // key in every satellite falls back to the DescriptionAttribute, then to the raw name.
            if (satellitesAssemblies != null) {
                foreach (Assembly satellitesAssembly in satellitesAssemblies) {
                    if (satellitesAssembly != null) {
                        string[] manifestResources = satellitesAssembly.GetManifestResourceNames();
                        string resourceFullManifestPath = null;
                        //Look for *.[xML]Resources.resources in manifests resources of the satellite assembly
                        foreach (string manifestResource in manifestResources) {
                            if (manifestResource.Contains(Properties.Settings.Default.ResXPrefix)) {
                                resourceFullManifestPath = manifestResource;
                                break;
                            }
                        }

                        //Create a resource manager on the root resources for the satellite assembly if found
                        if (resourceFullManifestPath != null) {
                            //remove file extension (last part)
                            resourceFullManifestPath = resourceFullManifestPath.Substring(0, resourceFullManifestPath.LastIndexOf(Properties.Settings.Default.ResXPrefix) +
                                Properties.Settings.Default.ResXPrefix.Length) + "." +
                                satellitesAssembly.GetName().CultureInfo.Name;
                            ResourceManager resourcesManager = new ResourceManager(resourceFullManifestPath, satellitesAssembly);
                            // Resource keys take the form Namespace.Type.Value, and nested types
                            // use '.' instead of '+'. For example, Outer+Inner.Flag1 becomes
                            // "Outer.Inner.Flag1".
                            string key = enumType.FullName.Replace('+', '.') + "." + value;
                            string descriptionLocalized = resourcesManager.GetString(key);
                            if (descriptionLocalized != null)
                            {
                                return descriptionLocalized;
                            }
                        }
                    }
                }
            }
            return GetEnumDescriptionFromAttribute(enumType, value);
        }

        /// <summary>
        /// Attempts to retrieve an enum from the description.
        /// </summary>
        /// <param name="enumType">Type of the enum that has been parsed from the enumValue.</param>
        /// <param name="enumValue">The description of the enum to be parsed.</param>
        /// <param name="parsedValue">The parsed value of the enum.</param>
        /// <returns>True if the enum could be parsed from the description</returns>
        public static bool ParseEnumFromLocalizedDescription(Type enumType, string enumValue, out object parsedValue)
        {
            if (string.IsNullOrEmpty(enumValue) || !enumType.IsEnum)
            {
                parsedValue = null;
                return false;
            }

            Assembly[] foundAssemblies = LocalizationToolbox.GetSatellitesAssemblies(Assembly.GetAssembly(enumType));
            return ParseEnumFromLocalizedDescription(enumType, enumValue, foundAssemblies, out parsedValue);
        }

        /// <summary>
        /// Attempts to retrieve an enum from the description.
        /// </summary>
        /// <param name="enumType">Type of the enum that has been parsed from the enumValue.</param>
        /// <param name="enumValue">The description of the enum to be parsed.</param>
        /// <param name="satellitesAssemblies">The satellites assemblies to look at first.</param>
        /// <param name="parsedValue">The parsed value of the enum.</param>
        /// <returns>True if the enum could be parsed from the description</returns>
        public static bool ParseEnumFromLocalizedDescription(Type enumType, string enumValue, Assembly[] satellitesAssemblies, out object parsedValue)
        {
            if (string.IsNullOrEmpty(enumValue) || satellitesAssemblies == null || !enumType.IsEnum)
            {
                parsedValue = null;
                return false;
            }

            foreach (Assembly satellitesAssembly in satellitesAssemblies)
            {
                if (satellitesAssembly != null)
                {
                    string[] manifestResources = satellitesAssembly.GetManifestResourceNames();
                    string resourcesName = null;

                    //Look for *.[xML]Resources.resources in manifests resources of the satellite assembly
                    foreach (string manifestResource in manifestResources)
                    {
                        if (manifestResource.Contains(Properties.Settings.Default.ResXPrefix))
                        {
                            resourcesName = manifestResource;
                            break;
                        }
                    }
                    if (resourcesName != null)
                    {
                        var stream = satellitesAssembly.GetManifestResourceStream(resourcesName);
                        if (stream != null)
                        {
                            // The reader and its stream are not disposed here.
                            var resourceReader = new ResourceReader(stream);

                            string enumValueName = null;

                            foreach (DictionaryEntry entry in resourceReader)
                            {
                                // The reverse lookup scans every entry for an exact,
                                // case-sensitive text match. The enum name is taken after the
                                // key's last '.'.
                                if (entry.Value.Equals(enumValue))
                                {
                                    enumValueName = entry.Key as string;
                                    object parsedEnumValue = null;
                                    try
                                    {
                                        // A key whose last segment is not a member of enumType
                                        // throws. The exception is swallowed so the scan continues
                                        // with the next entries.
                                        parsedEnumValue = Enum.Parse(enumType, enumValueName.Substring(enumValueName.LastIndexOf(".") + 1));
                                    }
                                    catch{}
                                    if(parsedEnumValue != null)
                                    {
                                        parsedValue = parsedEnumValue;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            try
            {
                // When no localized text matches, the input is parsed as a member name or number.
                // This overload therefore also accepts "Flag1" or "3".
                parsedValue = Enum.Parse(enumType, enumValue);
                return true;
            }catch
            {
                parsedValue = null;
                return false;
            }
        }

        /// <summary>
        /// Attempts to retrieve an enum from the description using a generic enum type.
        /// </summary>
        /// <typeparam name="T">Type of the enum that has been parsed from the enumValue.</typeparam>
        /// <param name="enumValue">The description of the enum to be parsed.</param>
        /// <param name="parsedValue">The parsed value of the enum.</param>
        /// <returns>True if the enum could be parsed from the description</returns>
        public static bool ParseEnumFromLocalizedDescription<T>(string enumValue, out T parsedValue)
        {
            // An empty string passes this guard, unlike in the non-generic overload.
            if (enumValue == null || !typeof(T).IsEnum)
            {
                parsedValue = default(T);
                return false;
            }

            Assembly[] foundAssemblies = LocalizationToolbox.GetSatellitesAssemblies(Assembly.GetAssembly(typeof(T)));
            return ParseEnumFromLocalizedDescription(enumValue, foundAssemblies, out parsedValue);
        }

        /// <summary>
        /// Attempts to retrieve an enum from the description using a generic enum type.
        /// </summary>
        /// <typeparam name="T">Type of the enum that has been parsed from the enumValue.</typeparam>
        /// <param name="enumValue">The description of the enum to be parsed.</param>
        /// <param name="satellitesAssemblies">The satellites assemblies to look at first.</param>
        /// <param name="parsedValue">The parsed value of the enum.</param>
        /// <returns>True if the enum could be parsed from the description</returns>
        public static bool ParseEnumFromLocalizedDescription<T>(string enumValue, Assembly[] satellitesAssemblies, out T parsedValue)
        {
            if (enumValue == null || satellitesAssemblies == null || !typeof(T).IsEnum)
            {
                parsedValue = default(T);
                return false;
            }

            foreach (Assembly satellitesAssembly in satellitesAssemblies)
            {
                if (satellitesAssembly != null)
                {
                    string[] manifestResources = satellitesAssembly.GetManifestResourceNames();
                    string resourcesName = null;

                    //Look for *.[xML]Resources.resources in manifests resources of the satellite assembly
                    foreach (string manifestResource in manifestResources)
                    {
                        if (manifestResource.Contains(Properties.Settings.Default.ResXPrefix))
                        {
                            resourcesName = manifestResource;
                            break;
                        }
                    }
                    if (resourcesName != null)
                    {
                        var stream = satellitesAssembly.GetManifestResourceStream(resourcesName);
                        if (stream != null)
                        {
                            var resourceReader = new ResourceReader(stream);

                            string enumValueName = null;

                            foreach (DictionaryEntry entry in resourceReader)
                            {
                                if (entry.Value.Equals(enumValue))
                                {
                                    enumValueName = entry.Key as string;
                                    object parsedEnumValue = null;
                                    try
                                    {
                                        parsedEnumValue = Enum.Parse(typeof(T), enumValueName.Substring(enumValueName.LastIndexOf(".") + 1));
                                    }
                                    catch {}
                                    if (parsedEnumValue != null)
                                    {
                                        parsedValue = (T)parsedEnumValue;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Unlike the non-generic overload, there is no Enum.Parse fallback here. Only
            // localized texts are recognized.
            parsedValue = default(T);
            return false;

        }

        /// <summary>
        /// Converts from the specified value.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <param name="culture">The culture information.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>A converted object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            //if the value is a string and the converter can find the enum, return it. Otherwise let the base converter handle the value
            object result;
            // A string that no description or name matches falls through to EnumConverter, which
            // throws for unknown names.
            if (value is string && ParseEnumFromLocalizedDescription(enumType, value as string, out result))
            {
                return result;
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts from the specified value.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <param name="culture">The culture information.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The converted type.</param>
        /// <returns>A converted object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is Enum && destinationType == typeof(string))
            {
                // Flags values are joined with ", ". This matches what EnumConverter produces, so
                // the result stays parseable in list form.
                return GetEnumDescription((Enum)value, ", ");
            }
            if (value is string && destinationType == typeof(string))
            {
                return GetEnumDescription(enumType, (string)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Gets the description for the specified enum value using the specified satellites assemblies.
        /// </summary>
        /// <param name="value">The enum value.</param>
        /// <param name="satellitesAssemblies">The satellites assemblies to look at first.</param>
        /// <returns>The localized description.</returns>
        private static string GetEnumDescription(Enum value, IEnumerable<Assembly> satellitesAssemblies)
        {
            string description = null;
            Type type = value.GetType();
            if (satellitesAssemblies != null)
            {
                // The cache key is the full value key, not the enum type. Each inner dictionary
                // maps a culture name to its description for that one value.
                string key = type.FullName.Replace('+', '.') + "." + value;
                Dictionary<string, string> dictionaryForThisEnumType = null;
                lock (EnumDescriptionCache)
                {
                    if (!EnumDescriptionCache.TryGetValue(key, out dictionaryForThisEnumType))
                    {
                        dictionaryForThisEnumType = new Dictionary<string, string>();
                        EnumDescriptionCache[key] = dictionaryForThisEnumType;
                    }
                }

                lock (dictionaryForThisEnumType)
                {
                    foreach (Assembly satellitesAssembly in satellitesAssemblies)
                    {
                        if (satellitesAssembly != null)
                        {
                            // A cached null counts as a miss, so lookups that failed before are
                            // retried below.
                            if (dictionaryForThisEnumType.TryGetValue(satellitesAssembly.GetName().CultureInfo.Name, out description))
                            {
                                break;
                            }
                            else
                            {
                                dictionaryForThisEnumType[satellitesAssembly.GetName().CultureInfo.Name] = null;
                            }
                        }
                    }
                    if (description == null)
                    {
                        foreach (Assembly satellitesAssembly in satellitesAssemblies)
                        {
                            if (satellitesAssembly != null)
                            {
                                string[] manifestResources = satellitesAssembly.GetManifestResourceNames();
                                string resourceFullManifestPath = null;
                                //Look for *.[xML]Resources.resources in manifests resources of the satellite assembly
                                foreach (string manifestResource in manifestResources)
                                {
                                    if (manifestResource.Contains(Properties.Settings.Default.ResXPrefix))
                                    {
                                        resourceFullManifestPath = manifestResource;
                                        break;
                                    }
                                }

                                //Create a resource manager on the root resources for the satellite assembly if found
                                if (resourceFullManifestPath != null)
                                {
                                    //remove file extension (last part)
                                    resourceFullManifestPath = resourceFullManifestPath.Substring(0, resourceFullManifestPath.LastIndexOf(Properties.Settings.Default.ResXPrefix) +
                                        Properties.Settings.Default.ResXPrefix.Length) + "." +
                                        satellitesAssembly.GetName().CultureInfo.Name;
                                    ResourceManager resourcesManager = new ResourceManager(resourceFullManifestPath, satellitesAssembly);
                                    description = resourcesManager.GetString(key);
                                    dictionaryForThisEnumType[satellitesAssembly.GetName().CultureInfo.Name] = description;
                                    // The first satellite whose resource holds the key wins. If
                                    // its key is missing, later satellites, such as the parent
                                    // culture, are tried.
                                    if (description != null)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    dictionaryForThisEnumType[satellitesAssembly.GetName().CultureInfo.Name] = description;
                                }
                            }
                        }
                    }
                }
                //Maybe the satellitesAssemblies were not loaded properly. This can happen with legacy plugins.
                if (description == null)
                {
                    // The attribute fallback result is not cached.
                    description = GetEnumDescriptionFromAttribute(value);
                }
            }
            // When satellitesAssemblies is null, the result is null and no attribute fallback
            // takes place.
            return description;
        }

        /// <summary>
        /// Gets the attribute description of the enum value.
        /// </summary>
        /// <param name="value">The enum value.</param>
        /// <returns>The enum value description.</returns>
        private static string GetEnumDescriptionFromAttribute(Enum value)
        {
            // A combined or undefined value, such as 3 with no member equal to 3, has no matching
            // field, so the result is null.
            FieldInfo finfo = value.GetType().GetField(value.ToString());
            if (finfo == null)
            {
                return null;
            }

            var attrs = (DescriptionAttribute[])finfo.
                GetCustomAttributes(typeof(DescriptionAttribute), true);
            if (attrs.Length != 0)
            {
                return attrs[0].Description;
            }
            return value.ToString();
        }

        /// <summary>
        /// Gets the attribute description of the enum value.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        /// <param name="value">The value.</param>
        /// <returns>The enum value description.</returns>
        private static string GetEnumDescriptionFromAttribute(Type enumType, string value)
        {
            FieldInfo fieldInfo = enumType.GetField(value);
            if (fieldInfo == null)
            {
                return null;
            }

            var attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true);
            if (attributes.Length != 0)
            {
                return attributes[0].Description;
            }
            return value;
        }

        /// <summary>
        /// Gets the description for the combination of flagged enums.
        /// </summary>
        /// <param name="value">The current enum instance.</param>
        /// <param name="satellitesAssemblies">The satellites assemblies.</param>
        /// <param name="flagsSeparator">The flags separator.</param>
        /// <returns>The enum description.</returns>
        private static string GetFlagEnumDescription(Enum value, IEnumerable<Assembly> satellitesAssemblies, string flagsSeparator)
        {
            Array enumValues = Enum.GetValues(value.GetType());
            string resultedEnumDescription = null;
            long baseValue = Convert.ToInt64(value);
            for (int i = 0; i < enumValues.Length; i++)
            {
                Enum currentEnumValue = (Enum)enumValues.GetValue(i);
                long currentValue = Convert.ToInt64(currentEnumValue);
                // A member is included when all of its bits are set in the value. Composite
                // members are listed alongside their parts, so with A=1, B=2 and AB=3, the value 3
                // yields A, B and AB.
                if ((currentValue & baseValue) == currentValue) {
                    // overly complicate check to discard not significant values (0 against a non-zero mask or 0 against 0 mask when 0 is defined as a value in the enum type)
                    if((baseValue != 0 && currentValue != 0) || (currentValue == 0 && baseValue == 0))
                    { 
                        string currentEnumDescription = GetEnumDescription(currentEnumValue, satellitesAssemblies);
                        if (resultedEnumDescription == null)
                        {
                            resultedEnumDescription = currentEnumDescription;
                        }
                        else
                        {
                            resultedEnumDescription = resultedEnumDescription + flagsSeparator + currentEnumDescription;
                        }                        
                    }
                }
            }
            return resultedEnumDescription;
        }
    }
}
