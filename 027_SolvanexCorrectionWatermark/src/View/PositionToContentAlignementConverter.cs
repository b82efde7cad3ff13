/*
 * Converts in both directions between a relative position point and one of the nine
 * ContentAlignment values, where each coordinate is 0, 0.5 or 1. A single lookup table serves both
 * directions, so they stay consistent. A null input in either direction leaves the binding target
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Point = System.Windows.Point;

namespace Solvanex.Correction.Watermark.View
{
    public class PositionToContentAlignementConverter: IValueConverter
    {
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
             if (value == null)
                 return Binding.DoNothing; 
                   
             // The cast throws InvalidCastException when the bound value is not a Point.
             Point position = (Point)value;
             // Point equality is exact, so (0.5, 1) matches BottomCenter. A point such as (0.49,
             // 1) matches nothing and yields the default pair, whose Value is the enum's zero
             // value.
             var map = mapping.FirstOrDefault(x=> x.Key == position);
             if( map.Key != default(Point) && map.Equals(default(KeyValuePair<Point,ContentAlignment>) ))
                 return Binding.DoNothing;

            return map.Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            var alignment = (ContentAlignment)value;
            // An alignment that is not in the table yields the default pair, so the result is the
            // point (0, 0).
            var map = mapping.FirstOrDefault(x => x.Value == alignment);
            if (map.Value != default(ContentAlignment) && map.Equals(default(KeyValuePair<Point, ContentAlignment>)))
                return Binding.DoNothing;

            return map.Key;
        }

        /// <summary>
        /// Both directions scan this table in order rather than indexing it. If an alignment
        /// appeared twice, ConvertBack would return the first point listed.
        /// </summary>
        private Dictionary<Point, ContentAlignment> mapping = new Dictionary<Point, ContentAlignment>()
                                                                  {
                                                                      { new Point(0, 0), ContentAlignment.TopLeft },
                                                                      { new Point(0.5, 0), ContentAlignment.TopCenter },
                                                                      { new Point(1, 0), ContentAlignment.TopRight },
                                                                      { new Point(0, 0.5), ContentAlignment.MiddleLeft },
                                                                      { new Point(0.5, 0.5), ContentAlignment.MiddleCenter },
                                                                      { new Point(1, 0.5), ContentAlignment.MiddleRight },
                                                                      { new Point(0, 1), ContentAlignment.BottomLeft },
                                                                      { new Point(0.5, 1), ContentAlignment.BottomCenter },
                                                                      { new Point(1, 1), ContentAlignment.BottomRight }
                                                                  };
    }
}
