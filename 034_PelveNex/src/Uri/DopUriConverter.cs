using System;
using System.ComponentModel;
using System.Globalization;

namespace PelveNex.Uri
{
    /// <summary>
    /// Stores a <see cref="DopUri"/> as its encoded uri text, as the import plug-ins' user
    /// settings (last browsed path, project, selection) save it, and reads it back.
    /// </summary>
    public class DopUriConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// An empty text gives no uri.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                return string.IsNullOrEmpty(text) ? null : new DopUri(text);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var dopUri = value as DopUri;
            if (destinationType == typeof(string) && dopUri != null)
            {
                return dopUri.EncodedUri;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
