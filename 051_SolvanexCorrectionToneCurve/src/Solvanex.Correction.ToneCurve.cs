/*
 * Holds the settings of a tone curve correction: an on/off flag, plus a control point list and a
 * gamma value for the master curve and for each of the red, green and blue channels. The nested
 * converter maps each point list to and from a flat array of doubles. In the array, coordinates
 * are normalized to 0–1; in the points they are scaled to 0–255, and both directions use the same
 * factor of 255.
 */
namespace Solvanex.Correction.ToneCurve
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;

    /// <summary>
    /// The shared creation policy makes a composition container give every importer the same
    /// instance, so changes to these properties are seen by all of them.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ToneCurveCorrection : IToneCurveCorrection, ICorrectionDescriptor<IToneCurveCorrection>
    {
        public bool Active { get; set; }

        public List<System.Windows.Point> MasterPoints
        {
            get;
            set;
        }

        public float MasterGamma
        {
            get;
            set;
        }

        public List<System.Windows.Point> RedPoints
        {
            get;
            set;
        }

        public float RedGamma
        {
            get;
            set;
        }

        public List<System.Windows.Point> GreenPoints
        {
            get;
            set;
        }

        public float GreenGamma
        {
            get;
            set;
        }

        public List<System.Windows.Point> BluePoints
        {
            get;
            set;
        }

        public float BlueGamma
        {
            get;
            set;
        }

        internal class ToneCurvePointsConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return true;
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                double[] array = value as double[];
                var points = new List<System.Windows.Point>();
                // Anything that is not a non-empty double array falls back to a straight line from
                // (0,0) to (255,255).
                if (array == null || array.Length == 0)
                {
                    points.Add(new Point(0, 0));
                    points.Add(new Point(255, 255));
                    return points;
                }

                // Elements are read as x,y pairs scaled by 255, so [0.5, 0.25] gives (127.5,
                // 63.75); with an odd length, the last element has no partner and is skipped.
                for (int i = 0; i <= array.Length - 2; i += 2)
                {
                    var point = new Point(Convert.ToDouble(array[i], CultureInfo.InvariantCulture) * 255, Convert.ToDouble(array[i + 1], CultureInfo.InvariantCulture) * 255);
                    points.Add(point);
                }

                return points;
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return true;
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                var points = (List<System.Windows.Point>) value;

                if (points == null)
                {
                    points = new List<System.Windows.Point>();
                }

                // Each point fills two slots, both divided by 255, so (255, 127.5) becomes [1,
                // 0.5]; a null list yields an empty array.
                var array = new double[points.Count * 2];

                for (int i = 0; i < points.Count; i++)
                {
                    array[i * 2] = points[i].X / 255;
                    array[i * 2 + 1] = points[i].Y / 255;
                }

                return array;
            }
        }
    }
}
