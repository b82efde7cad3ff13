namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
    using System;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Interface which builds thumbnails.
    /// It advertises which type it can create a thumbnail for via the CompatibilityType,
    /// and can create a thumbnail via GetThumbnail.
    /// </summary>
    [ExportModuleType]
    public interface IThumbnailBuilder : ISharedModule
    {
        /// <summary>
        /// Gets the supported type.
        /// </summary>
        Type CompatibilityType
        {
            // The thumbnail service uses this type to pick the builder for a given object.
            get;
        }

        /// <summary>
        /// Returns the <see cref="IThumbnail"/> for the specified object.
        /// </summary>
        /// <param name="hasThumbnailObject">The object.</param>
        /// <returns>The associated <see cref="IThumbnail"/>.</returns>
        IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject);
    }
}
