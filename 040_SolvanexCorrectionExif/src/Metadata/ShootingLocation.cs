/*
 * Snapshot of GPS data taken at construction. The metadata helper decides whether GPS info exists.
 * Only then are the altitude, its reference and the latitude and longitude arrays with their
 * references copied; otherwise all of them stay null. GpsToStringConverter uses HasGpsInfo to
 * choose between its no-data text and the formatted lines.
 */
#region Usings

using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    internal class ShootingLocation : IShootingLocation
    {
        public ShootingLocation([NotNull] IMetadataHelper metadataHelper, [NotNull] IDOPMetadata metadata)
        {
            this.HasGpsInfo = metadataHelper.HasGpsInfo(metadata);
            if (this.HasGpsInfo)
            {
                this.Altitude = metadata.GPSAltitude;
                this.AltitudeRef = metadata.GPSAltitudeRef;
                this.Latitude = metadata.GPSLatitude;
                this.LatitudeRef = metadata.GPSLatitudeRef;
                this.Longitude = metadata.GPSLongitude;
                this.LongitudeRef = metadata.GPSLongitudeRef;
            }
        }

        public bool HasGpsInfo { get; }

        public double? Altitude { get; }

        public int? AltitudeRef { get; }

        public double[] Latitude { get; }

        public string LatitudeRef { get; }

        public double[] Longitude { get; }

        public string LongitudeRef { get; }
    }
}
