/*
 * Converts between System.Windows.Point and the engine's string-keyed dictionary. Reading accepts
 * any IDictionary<string, object> holding "x" and "y", and writing builds a Collection.Dictionary.
 * Sources that are not dictionaries, string targets and values that are not a Point all go to the
 * base TypeConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace PelveNex.CorrectionEngine.Settings.Converters
{

    /// <summary>
    /// Stores a System.Windows.Point as an engine dictionary { x = X, y = Y }, the point shape the
    /// engine regions use.
    /// </summary>
    public class PointConverter : TypeConverter
    {

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(IDictionary<string, object>).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Both coordinates must be present; any numeric type is read.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var dictionary = value as IDictionary<string, object>;
            if (dictionary == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            return new Point(
                Convert.ToDouble(dictionary["x"], CultureInfo.InvariantCulture),
                Convert.ToDouble(dictionary["y"], CultureInfo.InvariantCulture));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Every destination is claimed here, and ConvertTo decides what actually happens.
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string targets keep the base behaviour; any other destination, even
            // typeof(Point), gets the dictionary, so Point(3, 4) becomes { x = 3.0, y = 4.0 }.
            if (!(value is Point) || destinationType == typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            var point = (Point)value;
            return new Collection.Dictionary { { "x", point.X }, { "y", point.Y } };
        }

    }

}
