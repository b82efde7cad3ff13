/*
 * Maps a PointMask to and from a three-float array ordered center X, center Y, radius.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace PelveNex.CorrectionEngine.Settings.Local
{
    public class PointMaskConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        /// <summary>
        /// Only float[] works; other types throw InvalidCastException at the cast, and arrays of
        /// any other length throw ArgumentOutOfRangeException. For example, {0.5f, 0.5f, 0.2f}
        /// gives center (0.5, 0.5) and radius 0.2.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            float[] valueFloatArray = (float[])value;

            if (valueFloatArray.Length == 3)
            {
                return new PointMask(new PointF(valueFloatArray[0], valueFloatArray[1]), valueFloatArray[2]);
            }

            throw new ArgumentOutOfRangeException("A point mask should contains exactly three float");
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// culture and destinationType are ignored. Each call returns a new array, and a value that
        /// is not a PointMask throws InvalidCastException.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            PointMask pointMask = (PointMask)value;
            return new float[] {pointMask.Center.X, pointMask.Center.Y, pointMask.Radius};
        }
    }
}
