namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
    /// <summary>
    /// Describes the thumbnail status.
    /// </summary>
    public enum ThumbnailStatus
    {
        /// <summary>
        /// The thumbnail needs to be loaded.
        /// </summary>
        NotLoaded,

        /// <summary>
        /// The thumbnail is actually loading.
        /// </summary>
        Loading,

        /// <summary>
        /// The thumbnail is loaded.
        /// </summary>
        Loaded,

        /// <summary>
        /// There was an issue loading the thumbnail.
        /// </summary>
        Error,

        /// <summary>
        /// There is no thumbnail.
        /// </summary>
        Missing
    }
}
