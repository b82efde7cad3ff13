/*
 * Two type converters turn an engine ICoordinatesConverter value into one of two wrappers from the
 * Coordinates namespace, a point converter or an ellipse converter. Each accepts any source type
 * assignable to ICoordinatesConverter and passes the value unchanged to the wrapper's constructor.
 * Every other value is left to the base TypeConverter.
 */
namespace PelveNex.CorrectionEngine.Settings.Converters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using PelveNex.CorrectionEngine.Interfaces.Engine;

    /// <summary>
    /// Reads the engine's converter under the feedback key "CoordinateConverter" as a point
    /// converter (067's ICoordinatesCorrection.PointConverter).
    /// </summary>
    public class PointCoordinatesConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // The check is on the type, so any class that implements ICoordinatesConverter is
            // accepted too.
            return typeof(ICoordinatesConverter).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is ICoordinatesConverter))
            {
                return base.ConvertFrom(context, culture, value);
            }

            // Each call builds a new wrapper around the same engine converter, passed as object.
            return new PelveNex.CorrectionEngine.Coordinates.PointCoordinatesConverter(value);
        }
    }

    /// <summary>
    /// Reads the same engine converter as an ellipse converter (ICoordinatesCorrection.EllipseConverter).
    /// </summary>
    public class EllipseCoordinatesConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(ICoordinatesConverter).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is ICoordinatesConverter))
            {
                return base.ConvertFrom(context, culture, value);
            }

            // This is the same path as the point converter; only the wrapper type differs.
            return new PelveNex.CorrectionEngine.Coordinates.EllipseCoordinatesConverter(value);
        }
    }
}
