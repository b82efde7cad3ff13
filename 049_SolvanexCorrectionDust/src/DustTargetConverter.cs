/*
 * Converts between a list of dust targets and a flat form made of plain arrays and dictionaries.
 * Each target becomes a dictionary with a "Size" integer and a "Points" array of doubles holding
 * x,y pairs. Targets with no points are dropped in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Solvanex.Correction.Dust
{
	internal class DustTargetConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return typeof(object[]).IsAssignableFrom(sourceType)
				|| typeof(IDictionary<string, object>).IsAssignableFrom(sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			object[] array = value as object[];
			List<DustTarget> result = new List<DustTarget>();

			// Any input that is not an object array, including null, yields an empty list and not
			// an error.
			if (array == null)
				return result;

			// The foreach casts each element to a dictionary, so an element of any other type
			// throws an InvalidCastException.
			foreach (IDictionary<string, object> dictionary in array)
			{
				int diameter = Convert.ToInt32(dictionary["Size"]);
				double[] points = dictionary["Points"] as double[];
				if (points != null && points.Length > 0)
				{
					List<Point> previousPathPoints = new List<Point>();
					// Reads pairs of values: [10, 20, 30, 40] gives (10,20) and (30,40). With an
					// odd count the last value is ignored, because 5 / 2 is 2.
					for (int i = 0; i < points.Length / 2; i++)
						previousPathPoints.Add(new Point(points[2 * i], points[2 * i + 1]));
					result.Add(new DustTarget(previousPathPoints, diameter));
				}
			}

			return result;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(List<DustTarget>)
				|| typeof(IDictionary).IsAssignableFrom(destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Expects a List of DustTarget; any other value fails this cast. The result is an
			// object array, which is the shape ConvertFrom reads back.
			List<DustTarget> values = (List<DustTarget>)value;
			List<object> result = new List<object>();
			for (int i = 0; i < values.Count; i++)
			{
				if (values[i].Points.Count > 0)
				{
					// Flattens each point into x then y, so three points need six doubles.
					double[] map = new double[values[i].Points.Count * 2];
					for (int j = 0; j < values[i].Points.Count; j++)
					{
						map[2 * j] = values[i].Points[j].X;
						map[2 * j + 1] = values[i].Points[j].Y;
					}

					Dictionary<string, object> dictionary = new Dictionary<string, object>() {
						{ "Size", values[i].Diameter },
						{ "Points", map }
					};
					result.Add(dictionary);
				}
			}

			return result.ToArray();
		}
	}
}
