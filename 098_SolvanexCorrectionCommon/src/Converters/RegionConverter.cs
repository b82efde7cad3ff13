/*
 * Converts between lists of four-point regions (Point[]) and arrays of quadrangle dictionaries
 * keyed "P1" to "P4", each holding a nested dictionary with "x" and "y". ConvertFrom maps each
 * quadrangle through QuadrangleToPoints and ConvertTo maps each region through PointsToQuadrangle,
 * so both directions use the same key layout.
 */
#region Using directives
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
#endregion

namespace Solvanex.Correction.Common.Converters
{
    public class RegionConverter : TypeConverter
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
                // Each array element must be an IDictionary<string, object>; an element of another
                // type fails the cast while the list is built.
                return ((IEnumerable)value).Cast<IDictionary<string, object>>().Select(this.QuadrangleToPoints).ToList();
            }

            // Anything that is not an object array gives an empty region list, including a single
            // dictionary.
            return new List<Point[]>();
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            return destinationType == typeof(List<Point[]>) || typeof(IDictionary).IsAssignableFrom(destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // destinationType is ignored and the value must be a List<Point[]>; an empty list
            // gives an empty object array.
            var points = (List<Point[]>)value;
            if (points.Any())
            {
                return points.Select(this.PointsToQuadrangle).ToArray();
            }

            return new object[0];
        }
        #endregion

        #region Private Method
        private IDictionary<string, object> PointsToQuadrangle(Point[] points)
        {
            // Only indexes 0 to 3 are read, so an array with fewer than four points throws
            // IndexOutOfRangeException and any points after the fourth are dropped.
            return new Dictionary<string, object>
                   {
                      { "P1", this.GetPointDictionaryFromPoint(points[0]) },
                      { "P2", this.GetPointDictionaryFromPoint(points[1]) },
                      { "P3", this.GetPointDictionaryFromPoint(points[2]) },
                      { "P4", this.GetPointDictionaryFromPoint(points[3]) },
                   };
        }

        private Point[] QuadrangleToPoints(IDictionary<string, object> quadrangle)
        {
            return new[]
                   {
                        this.GetPointFromPointDictionary(quadrangle["P1"]), 
                        this.GetPointFromPointDictionary(quadrangle["P2"]), 
                        this.GetPointFromPointDictionary(quadrangle["P3"]), 
                        this.GetPointFromPointDictionary(quadrangle["P4"]), 
                   };                                    
        }

        private Point GetPointFromPointDictionary(object pointDictionaryObject)
        {
            var pointDictionary = (IDictionary<string, object>)pointDictionaryObject;

            return new Point((double)pointDictionary["x"], (double)pointDictionary["y"]);
        }

        private IDictionary<string, object> GetPointDictionaryFromPoint(Point point)
        {
            return new Dictionary<string, object>
                   {
                       { "x", point.X },
                       { "y", point.Y }
                   };                   
        }
        #endregion
    }
}
