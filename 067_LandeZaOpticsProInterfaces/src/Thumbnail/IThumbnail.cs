namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
    using LandeZa.OpticsPro.Interfaces.Processing;
    using System;
    using System.Threading;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interface representing a thumbnail.
    /// </summary>
    public interface IThumbnail : IDisposable
    {
        /// <summary>
        /// Called when the bitmap has been updated.
        /// </summary>
        event Action<IThumbnail> BitmapChanged;

        /// <summary>
        /// Called when the bitmap status has been updated.
        /// </summary>
        event Action<IThumbnail> BitmapStatusChanged;

        /// <summary>
        /// Gets the thumbnail bitmap.
        /// </summary>
        BitmapSource ThumbnailBitmap { get; }

        /// <summary>
        /// Gets the thumbnail status.
        /// </summary>
        ThumbnailStatus Status { get; }

        /// <summary>
        /// Gets the current rotation.
        /// </summary>
        ImageRotation Rotation { get; }

        /// <summary>
        /// Gets or sets the request priority
        /// </summary>
        ProcessingServicePriority Priority { get; set; }

        /// <summary>
        /// Requests the thumbnail to refresh its bitmap.
        /// </summary>
        void RequestThumbnailRefresh();

        /// <summary>
        /// Notifies this thumbnail that a new thumbnail has been requested
        /// </summary>
        void NotifyThumbnailRefreshRequested();

        /// <summary>
        /// Notifies this thumbnail that a new corrected thumbnail has been requested
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        void NotifyCorrectedThumbnailRequested(CancellationToken cancellationToken);
    }
}
