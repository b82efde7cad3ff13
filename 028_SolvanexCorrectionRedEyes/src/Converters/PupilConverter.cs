/*
 * Converts red-eye pupils between IPupil objects and arrays of string-keyed dictionaries. Reading
 * hands the ellipse geometry to an EllipseConverter. Each resulting ellipse is then paired, by
 * position, with the record at the same index to pick up Identifier and Darkness. Writing flattens
 * each pupil into one dictionary of geometry, identifier and darkness values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Solvanex.Correction.Common.Converters;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.Extensions;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.Converters
{
  public class PupilConverter : TypeConverter
  {
    /// <summary>
    /// Parses the ellipse geometry out of the same input that ConvertFrom receives, and is the only
    /// source of a pupil's shape when reading.
    /// </summary>
    private readonly EllipseConverter ellipseConverter;

    public PupilConverter()
      : this(new EllipseConverter())
    {
    }

    /// <summary>
    /// Lets a caller supply the ellipse converter; the public constructor passes a new
    /// EllipseConverter instead.
    /// </summary>
    internal PupilConverter([NotNull] EllipseConverter converter)
    {
      this.ellipseConverter = converter;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (typeof (object[]).IsAssignableFrom(sourceType))
        return true;
      return typeof (IDictionary<string, object>).IsAssignableFrom(sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      List<INormalizedEllipse> listOfEllipse = this.ellipseConverter.ConvertFrom(context, culture, value) as List<INormalizedEllipse>;
      if (listOfEllipse == null || listOfEllipse.IsEmpty())
        return new List<IPupil>();
      // Reaching here requires value to be an object[], since this cast has no fallback. Zip pairs
      // record i with ellipse i and stops at the shorter sequence, so 3 records and 2 ellipses
      // give 2 pupils.
      object[] records = (object[]) value;
      return Enumerable.Zip<IDictionary<string, object>, INormalizedEllipse, IPupil>(Enumerable.Cast<IDictionary<string, object>>(records), listOfEllipse, new Func<IDictionary<string, object>, INormalizedEllipse, IPupil>(this.ToPupil)).ToList<IPupil>();
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof (List<INormalizedEllipse>))
        return true;
      return typeof (IDictionary).IsAssignableFrom(destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // value must be a List<IPupil>; an empty list gives an empty object[].
      List<IPupil> list = (List<IPupil>) value;
      if (Enumerable.Any<IPupil>(list))
        return Enumerable.ToArray<IDictionary<string, object>>(Enumerable.Select<IPupil, IDictionary<string, object>>(list, new Func<IPupil, IDictionary<string, object>>(this.FromPupil)));
      return new object[0];
    }

    private IDictionary<string, object> FromPupil(IPupil pupil)
    {
      return new Dictionary<string, object>()
      {
        {
          "AngleA",
          pupil.Angle
        },
        {
          "CenterX",
          pupil.Center.X
        },
        {
          "CenterY",
          pupil.Center.Y
        },
        {
          "RadiusA",
          pupil.RadiusA
        },
        {
          "RadiusB",
          pupil.RadiusB
        },
        {
          "Identifier",
          pupil.Id
        },
        {
          "Darkness",
          pupil.Darkness
        }
      };
    }

    private IPupil ToPupil(IDictionary<string, object> dictionary, INormalizedEllipse ellipse)
    {
      // Only Identifier and Darkness are read from the record. Identifier must be present, while a
      // missing Darkness key leaves whatever value Pupil sets.
      string identifier = Convert.ToString(dictionary["Identifier"]);
      IPupil pupil = new Pupil(identifier, ellipse);
      object darkness;
      if (dictionary.TryGetValue("Darkness", out darkness))
        pupil.Darkness = Convert.ToDouble(darkness);
      return pupil;
    }
  }
}
