/*
 * Converts between lists of INormalizedEllipse and arrays of string-keyed dictionaries, with one
 * dictionary per ellipse holding the angle, the center coordinates and both radii as plain
 * numbers. ConvertFrom and ConvertTo use the same five keys through the two private mappers, so a
 * list written out and read back gives ellipses with the same values.
 */
#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

using PelveNex.CorrectionEngine.Ellipse;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
#endregion

namespace Solvanex.Correction.Common.Converters
{
    public class EllipseConverter : TypeConverter
    {
        #region Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            return typeof(object[]).IsAssignableFrom(sourceType) ||
                   typeof(IDictionary<string, object>).IsAssignableFrom(sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is object[])
            {
                // Every element must be an IDictionary<string, object>, or the cast fails while
                // the list is built.
                return ((IEnumerable)value).Cast<IDictionary<string, object>>().Select(this.ToNormalizedEllipse).ToList();
            }

            // Any other input gives an empty list rather than an error, including a lone
            // dictionary that CanConvertFrom accepts.
            return new List<INormalizedEllipse>();
        }
        
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            return destinationType == typeof(List<INormalizedEllipse>) || typeof(IDictionary).IsAssignableFrom(destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // destinationType is ignored and the value must be a List<INormalizedEllipse>; an
            // empty list gives an empty object array.
            var source = (List<INormalizedEllipse>)value;
            if (source.Any())
            {
                return source.Select(this.FromNormalizedEllipse).ToArray();
            }

            return new object[0];
        }
        #endregion

        #region Private Method
        private IDictionary<string, object> FromNormalizedEllipse(INormalizedEllipse ellipse)
        {
            return new Dictionary<string, object>()
            {
                { "AngleA", ellipse.Angle },
                { "CenterX", ellipse.Center.X },
                { "CenterY", ellipse.Center.Y },
                { "RadiusA", ellipse.RadiusA },
                { "RadiusB", ellipse.RadiusB }
            };
        }

        private INormalizedEllipse ToNormalizedEllipse(IDictionary<string, object> ellipse)
        {
            var angle = Convert.ToDouble(ellipse["AngleA"]);
            var centerX = Convert.ToDouble(ellipse["CenterX"]);
            var centerY = Convert.ToDouble(ellipse["CenterY"]);
            var radiusA = Convert.ToDouble(ellipse["RadiusA"]);
            var radiusB = Convert.ToDouble(ellipse["RadiusB"]);
            return new NormalizedEllipse(new Point(centerX, centerY), radiusA, radiusB, angle);
        }
        #endregion
    }
}
