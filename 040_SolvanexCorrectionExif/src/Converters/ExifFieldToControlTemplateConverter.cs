/*
 * Base multi-binding converter that maps an enum value to a resource found from a
 * FrameworkElement, so derived classes only supply the table from enum members to resource keys.
 * Convert needs exactly two values: the field value, whose text is parsed into TExifFieldType, and
 * the element whose resource lookup is used. A null field, or a member with no key, gives
 * Binding.DoNothing and leaves the target unchanged.
 */
#region Uses

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    #region Uses

    #endregion

    public abstract class ExifFieldToControlTemplateConverter<TExifFieldType> : IMultiValueConverter
        where TExifFieldType : struct, IConvertible
    {
        /// <summary>
        /// Maps enum members to resource keys. A member that is absent or mapped to null produces
        /// no resource.
        /// </summary>
        private readonly Dictionary<TExifFieldType, string> templates;

        protected ExifFieldToControlTemplateConverter([NotNull] Dictionary<TExifFieldType, string> templates)
        {
            this.templates = templates;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ((values == null) || (values.Length != 2))
            {
                throw new ArgumentException("Invalid number of arguments.");
            }

            var inputValue = values[0];
            if (inputValue != null)
            {
                var fe = values[1] as FrameworkElement;

                if (fe == null)
                {
                    throw new ArgumentException(
                        "A FrameworkElement is required as the second argument.");
                }

                TExifFieldType exifField;
                // The parse result is ignored. When the text is not a member name or number,
                // exifField stays default(TExifFieldType), so the entry for that default member,
                // if any, is used.
                Enum.TryParse(inputValue.ToString(), out exifField);

                if (this.templates.TryGetValue(exifField, out var resourceKey) && (resourceKey != null))
                {
                    // TryFindResource returns null when the key is not found, so the binding
                    // target then receives null rather than DoNothing.
                    return fe.TryFindResource(resourceKey);
                }
            }

            return System.Windows.Data.Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
