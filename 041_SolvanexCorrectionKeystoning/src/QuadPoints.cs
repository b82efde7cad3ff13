/*
 * Holds a four-corner quad as float points. The nested converter maps it to and from a flat array
 * of eight doubles in the order x1, y1, x2, y2, x3, y3, x4, y4.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using PelveNex.CorrectionEngine.Settings.Attributes;

namespace Solvanex.Correction.Keystoning
{
    public class QuadPoints
    {
        public PointF Point1 { get; set; }
        public PointF Point2 { get; set; }
        public PointF Point3 { get; set; }
        public PointF Point4 { get; set; }

        public bool IsEmpty
        {
            // True only when all four corners are at (0, 0); a single corner elsewhere makes the
            // quad non-empty.
            get { return Point1.IsEmpty && Point2.IsEmpty && Point3.IsEmpty && Point4.IsEmpty; }
        }

        internal class Converter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // Accepts any source type, but ConvertFrom requires a double[] with at least eight
                // entries. Any other value throws on the cast or on indexing.
                return true;
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Each double is narrowed to float, so precision beyond float is lost on the way
                // in.
                var array = (double[])value;
                return new QuadPoints() {
                    Point1 = new PointF((float) array[0], (float) array[1]), 
                    Point2 = new PointF((float) array[2], (float) array[3]),
                    Point3 = new PointF((float) array[4], (float) array[5]),
                    Point4 = new PointF((float) array[6], (float) array[7]),
                };
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return true;
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                var destPoints = (QuadPoints) value;
                // The floats are widened back to double in the same order that ConvertFrom reads
                // them.
                return new double[] { destPoints.Point1.X,destPoints.Point1.Y,destPoints.Point2.X, destPoints.Point2.Y,destPoints.Point3.X, destPoints.Point3.Y,destPoints.Point4.X, destPoints.Point4.Y,};
            }
        }
    }
}
