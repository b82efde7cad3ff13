/*
 * A correction that carries point and ellipse coordinate converters, each marked with the internal
 * AppKitKey CoordinateConverter and a TypeConverter for converting the value.
 */
namespace LandeZa.OpticsPro.Interfaces.Projection
{
    using System.ComponentModel;

    using PelveNex.CorrectionEngine.Interfaces.Coordinates;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Converters;
    using PelveNex.CorrectionEngine.Settings.Interfaces;

    /// <summary>
    /// Correction which holds the coordinate converters.
    /// </summary>
    public interface ICoordinatesCorrection : IBaseCorrection
    {
        [AppKitKey("CoordinateConverter", AppKitKeyType.Internal)]
        [TypeConverter(typeof(PointCoordinatesConverter))]
        IPointCoordinatesConverter PointConverter { get; set; }

        /// <summary>
        /// Uses the same key name as PointConverter; only the TypeConverter differs.
        /// </summary>
        [AppKitKey("CoordinateConverter", AppKitKeyType.Internal)]
        [TypeConverter(typeof(EllipseCoordinatesConverter))]
        IEllipseCoordinatesConverter EllipseConverter { get; set; }
    }
}
