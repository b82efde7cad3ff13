using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using PelveNex;

namespace Solvanex.Correction.WhiteBalance
{
    /// <summary>
    /// Stores a white balance colour as the engine's double array: empty for Color.Transparent (no
    /// colour, the form the settings upgraders write), else [R, G, B] from 0 to 1.
    /// </summary>
    public class ColorConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(IList).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Any list of numbers is read, so values coming back from a preset as floats are accepted
        /// too; a list that is neither empty nor three numbers throws.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var list = value as IList;
            if (list == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            if (list.Count == 0)
            {
                return Color.Transparent;
            }

            if (list.Count != 3)
            {
                throw new ArgumentOutOfRangeException("value", "A color should contain no number or exactly three numbers");
            }

            return Color.FromRgb(ToByte(list[0]), ToByte(list[1]), ToByte(list[2]));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// Any destination other than string gives the double array engine form.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (!(value is Color) || destinationType == typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            var color = (Color)value;
            if (color == Color.Transparent)
            {
                return new double[0];
            }

            return new double[] { color.R / 255.0, color.G / 255.0, color.B / 255.0 };
        }

        private static byte ToByte(object component)
        {
            double value = Convert.ToDouble(component, CultureInfo.InvariantCulture);
            return (byte)Math.Round(Math.Max(0.0, Math.Min(1.0, value)) * 255.0);
        }
    }
}
