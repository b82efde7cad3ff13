using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace PelveNex.CorrectionEngine.Settings.Converters
{

    /// <summary>
    /// Stores a RectangleF as a float[4] laid out [X, Y, Width, Height], the float array form used
    /// by PointMaskConverter.
    /// </summary>
    public class RectangleFConverter : TypeConverter
    {

        /// <summary>
        /// Any array or list of four numbers is read, so values coming back from a preset as doubles
        /// are accepted too.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(IList).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var list = value as IList;
            if (list == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            if (list.Count != 4)
            {
                throw new ArgumentOutOfRangeException("value", "A rectangle should contain exactly four numbers");
            }

            return new RectangleF(
                Convert.ToSingle(list[0], CultureInfo.InvariantCulture),
                Convert.ToSingle(list[1], CultureInfo.InvariantCulture),
                Convert.ToSingle(list[2], CultureInfo.InvariantCulture),
                Convert.ToSingle(list[3], CultureInfo.InvariantCulture));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// Any destination other than string gives the float[4] engine form.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (!(value is RectangleF) || destinationType == typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            var rectangle = (RectangleF)value;
            return new float[] { rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height };
        }

    }

}
