namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Service which allows to extract thumbnails for <see cref="IHasThumbnail"/> objects.
    /// </summary>
    [ExportModuleType]
    public interface IThumbnailService : IService
    {
        /// <summary>
        /// Returns the <see cref="IThumbnail"/> for the specified object.
        /// </summary>
        /// <param name="hasThumbnailObject">The object.</param>
        /// <returns>The associated <see cref="IThumbnail"/>.</returns>
        IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject);

        /// <summary>
        /// Cancels a thumbnail request.
        /// </summary>
        /// <param name="hasThumbnailObject">The thumbnail to cancel.</param>
        void CancelThumbnail(IThumbnail hasThumbnailObject);

        /// <summary>
        /// Asks for a new uncorrected thumbnail; see RequestCorrectedThumbnail for the costly
        /// corrected one.
        /// </summary>
        void RequestThumbnailRefresh(IThumbnail thumbnail);

        /// <summary>
        /// Request a corrected thumbnail (strong decoder intensive).
        /// </summary>
        /// <param name="thumbnail">The thumbnail.</param>
        void RequestCorrectedThumbnail(IThumbnail thumbnail);
    }
}
