namespace Solvanex.Interfaces.Image.Metadata
{
    /// <summary>
    /// Marker of one piece of image metadata (rating, date, lens...). An IMetadataFactory builds
    /// it for an item, and readers pick the piece they need by its interface type.
    /// </summary>
    public interface IMetadata
    {
    }
}
