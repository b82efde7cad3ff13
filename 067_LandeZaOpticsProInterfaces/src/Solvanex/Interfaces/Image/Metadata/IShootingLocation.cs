/*
 * GPS metadata with a presence flag; latitude and longitude come as number arrays with their
 * reference strings kept separately, and altitude comes with a numeric reference.
 */
namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IShootingLocation: IMetadata
    {
        bool HasGpsInfo { get; }
        double? Altitude { get; }
        int? AltitudeRef { get; }
        double[] Latitude { get; }
        string LatitudeRef { get; }
        double[] Longitude { get; }
        string LongitudeRef { get; }
    }
}
