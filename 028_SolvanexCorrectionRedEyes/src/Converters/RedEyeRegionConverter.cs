/*
 * Converts red-eye regions between IRedEyeRegion objects and arrays of dictionaries, one per
 * region, each holding an Identifier and four corner points P1 to P4. Each point is itself a
 * dictionary with lower-case x and y keys. Reading and writing use the same key names and the same
 * four-point order as region.Points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Solvanex.Correction.RedEyes.Converters
{
  public class RedEyeRegionConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (typeof (object[]).IsAssignableFrom(sourceType))
        return true;
      return typeof (IDictionary<string, object>).IsAssignableFrom(sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Only an object[] is read; any other value, including a single dictionary, yields an empty
      // list. Every element must be an IDictionary<string, object>.
      object[] records = value as object[];
      if (records == null)
        return new List<IRedEyeRegion>();
      return Enumerable.Select<IDictionary<string, object>, IRedEyeRegion>(Enumerable.Cast<IDictionary<string, object>>(records), new Func<IDictionary<string, object>, IRedEyeRegion>(this.DictionaryToRedEyeQuadrangle)).ToList<IRedEyeRegion>();
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof (List<IRedEyeRegion>))
        return true;
      return typeof (IDictionary).IsAssignableFrom(destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // value must be a List<IRedEyeRegion>; an empty list gives an empty object[].
      List<IRedEyeRegion> list = (List<IRedEyeRegion>) value;
      if (Enumerable.Any<IRedEyeRegion>(list))
        return Enumerable.ToArray<IDictionary<string, object>>(Enumerable.Select<IRedEyeRegion, IDictionary<string, object>>(list, new Func<IRedEyeRegion, IDictionary<string, object>>(this.RedEyeQuadrangleToDictionary)));
      return new object[0];
    }

    /// <summary>
    /// Requires region.Points to hold at least four points; indices 0 to 3 become P1 to P4 in that
    /// order.
    /// </summary>
    private IDictionary<string, object> RedEyeQuadrangleToDictionary(IRedEyeRegion region)
    {
      return new Dictionary<string, object>()
      {
        {
          "Identifier",
          region.Id
        },
        {
          "P1",
          this.GetPointDictionaryFromPoint(region.Points[0])
        },
        {
          "P2",
          this.GetPointDictionaryFromPoint(region.Points[1])
        },
        {
          "P3",
          this.GetPointDictionaryFromPoint(region.Points[2])
        },
        {
          "P4",
          this.GetPointDictionaryFromPoint(region.Points[3])
        }
      };
    }

    /// <summary>
    /// Rebuilds the points in P1 to P4 order, matching what RedEyeQuadrangleToDictionary writes.
    /// </summary>
    private IRedEyeRegion DictionaryToRedEyeQuadrangle(IDictionary<string, object> dictionary)
    {
      Point[] points = new Point[4]
      {
        this.GetPointFromPointDictionary(dictionary["P1"]),
        this.GetPointFromPointDictionary(dictionary["P2"]),
        this.GetPointFromPointDictionary(dictionary["P3"]),
        this.GetPointFromPointDictionary(dictionary["P4"])
      };
      // Identifier must be stored as a string, because it is cast rather than converted.
      return new RedEyeRegion((string) dictionary["Identifier"], points);
    }

    private Point GetPointFromPointDictionary(object pointDictionaryObject)
    {
      IDictionary<string, object> dictionary = (IDictionary<string, object>) pointDictionaryObject;
      // The coordinates are unboxed, so each must be stored as a double: a boxed int such as 5
      // fails the cast while 5.0 succeeds.
      return new Point((double) dictionary["x"], (double) dictionary["y"]);
    }

    private IDictionary<string, object> GetPointDictionaryFromPoint(Point point)
    {
      return new Dictionary<string, object>()
      {
        {
          "x",
          point.X
        },
        {
          "y",
          point.Y
        }
      };
    }
  }
}
