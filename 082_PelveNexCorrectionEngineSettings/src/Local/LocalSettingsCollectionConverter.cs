/*
 * Converts between a LocalSettingsCollection and a sequence of plain dictionaries keyed Type,
 * GeometricParameters and CorrectionParameters. The geometry of each mask goes through that mask
 * type's own TypeConverter, and the correction settings pass through untouched. Both directions
 * accept any type, so bad input only fails in the casts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace PelveNex.CorrectionEngine.Settings.Local
{
    /// <summary>
    /// Converter for a collection of <see cref="LocalSettings"/>.
    /// </summary>
    public class LocalSettingsCollectionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        /// <summary>
        /// The value must be an IEnumerable&lt;IDictionary&lt;string, object&gt;&gt;. Any other
        /// type fails the cast with InvalidCastException, while null passes the cast and reaches
        /// the null check.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            LocalSettingsCollection localSettingsCollection = new LocalSettingsCollection();

            var valueCollection = (IEnumerable<IDictionary<string, object>>)value;

            if (valueCollection == null)
            {
                throw new ArgumentNullException("value");
            }

            foreach (var valueItem in valueCollection)
            {
                // Enum.Parse is case-sensitive and throws for an unknown name or a missing Type.
                // Reading any of the three keys from an item that lacks it throws as well.
                MaskType maskType = (MaskType)Enum.Parse(typeof(MaskType), valueItem["Type"] as string);

                TypeConverter converter = null;
                // Only Point has a converter and Undefined throws. Any other mask type leaves the
                // converter null, and the item is dropped without error.
                switch (maskType)
                {
                    case MaskType.Point:
                        converter = TypeDescriptor.GetConverter(typeof(PointMask));
                        break;
                    case MaskType.Undefined:
                        throw new NotSupportedException("Undefined mask is not supported");
                }

                if (converter != null)
                {
                    // For a point mask the geometry is a float[3]. If the result is not an IMask,
                    // or CorrectionParameters is not a string-keyed dictionary, the LocalSettings
                    // constructor throws ArgumentNullException.
                    IMask mask = converter.ConvertFrom(null, null, valueItem["GeometricParameters"]) as IMask;

                    localSettingsCollection.Add(new LocalSettings(valueItem["CorrectionParameters"] as IDictionary<string, object>, mask));
                }
            }

            return localSettingsCollection;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }


        /// <summary>
        /// destinationType is ignored; the result is always a Dictionary&lt;string, object&gt;[].
        /// For example, a point mask at (0.5, 0.25) with radius 0.1 becomes Type "Point" with
        /// GeometricParameters {0.5, 0.25, 0.1}, and CorrectionParameters holds the same dictionary
        /// instance, not a copy.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var localSettingsCollection = (LocalSettingsCollection)value;

            if (localSettingsCollection == null)
            {
                throw new ArgumentNullException("value");
            }

            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (var localSettings in localSettingsCollection)
            {
                var item = new Dictionary<string, object>();
                // The enum name written here is the string that ConvertFrom parses back to pick
                // the converter.
                item["Type"] = localSettings.Mask.Type.ToString();

                var converter = TypeDescriptor.GetConverter(localSettings.Mask.GetType());
                item["GeometricParameters"] = converter.ConvertTo(null, null, localSettings.Mask, null);

                item["CorrectionParameters"] = localSettings.Settings;
                list.Add(item);
            }

            return list.ToArray();
        }
    }
}
