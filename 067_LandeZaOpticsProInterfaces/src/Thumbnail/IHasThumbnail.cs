namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
    /// <summary>
    /// Interface which provides its thumbnail.
    /// </summary>
    public interface IHasThumbnail
    {
        /// <summary>
        /// Returns the <see cref="IThumbnail"/> for this object.
        /// </summary>
        /// <returns>The associated <see cref="IThumbnail"/>.</returns>
        IThumbnail GetThumbnail();
    }
}
