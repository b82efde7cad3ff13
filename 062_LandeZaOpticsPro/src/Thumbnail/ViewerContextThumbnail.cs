/*
 * Shows the latest image from a customize context thumbnail provider, and uses a fallback
 * thumbnail until an image arrives. The constructor subscribes to the provider's new-image and
 * rotation events. Each new image is converted, frozen, stored, and announced through
 * BitmapStatusChanged and then BitmapChanged. Rotation and refresh requests go to the fallback.
 * Dispose unsubscribes, cancels this thumbnail in the thumbnail service, and disposes the fallback
 * and the provider.
 */
namespace LandeZa.OpticsPro.Thumbnail
{
    using System;
    using System.Drawing;
    using System.Windows.Media.Imaging;

    using LandeZa.OpticsPro.CustomizationContext;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.CustomizationContext;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;

    using PelveNex.CorrectionEngine.Interfaces.Image;

    /// Thumbnail implementation based on a customize context provider.
    /// The bitmap is the last image given by the provider; until one is available,
    /// the fallback thumbnail is used.
    /// 
    /// When the provider does not implement the <see cref="IDisposable"/> interface, it's just not disposed.
    public class ViewerContextThumbnail : IThumbnail
    {
        private readonly IThumbnailService thumbnailService;
        private readonly ICustomizeContextThumbnailProvider thumbnailProvider;
        private readonly LandeZa.OpticsPro.Interfaces.Thumbnail.IThumbnail fallbackThumbnail;
        
        /// <summary>
        /// Stays null until the provider delivers an image; while it is null, bitmap and status
        /// come from the fallback.
        /// </summary>
        private BitmapSource thumbnailBitmap;

        internal ViewerContextThumbnail(
            IThumbnailService thumbnailService, 
            ICustomizeContextThumbnailProvider thumbnailProvider,
            LandeZa.OpticsPro.Interfaces.Thumbnail.IThumbnail fallbackThumbnail)
        {
            if (thumbnailService == null)
            {
                throw new ArgumentNullException("thumbnailService");
            }
            if (thumbnailProvider == null)
            {
                throw new ArgumentNullException("thumbnailProvider");
            }
            if (fallbackThumbnail == null)
            {
                throw new ArgumentNullException("fallbackThumbnail");
            }

            this.thumbnailService = thumbnailService;
            this.thumbnailProvider = thumbnailProvider;
            this.fallbackThumbnail = fallbackThumbnail;

            this.RegisterEvents();

            // Starts at Highest; callers can change it through the setter.
            Priority = ProcessingServicePriority.Highest;
        }

        public void Dispose()
        {
            // Unsubscribing first stops images that arrive during disposal from updating this
            // object.
            this.UnregisterEvents();
            this.thumbnailService.CancelThumbnail(this);
            this.fallbackThumbnail.Dispose();

            var thumbnailProviderDisposable = this.thumbnailProvider as IDisposable;
            if (thumbnailProviderDisposable != null)
            {
                thumbnailProviderDisposable.Dispose();
            }
        }

        public event Action<IThumbnail> BitmapChanged;
        public event Action<IThumbnail> BitmapStatusChanged;

        public BitmapSource ThumbnailBitmap
        {
            // Once a provider image is stored, the fallback bitmap is no longer returned.
            get { return this.thumbnailBitmap ?? this.fallbackThumbnail.ThumbnailBitmap; }
        }

        public ThumbnailStatus Status
        {
            get
            {
                // A stored provider image always reports Loaded, whatever state the fallback is
                // in.
                return this.thumbnailBitmap != null
                    ? ThumbnailStatus.Loaded
                    : this.fallbackThumbnail.Status;
            }
        }

        public ImageRotation Rotation
        {
            // Always comes from the fallback, even while a provider image is shown; provider
            // rotation changes only raise BitmapChanged.
            get { return this.fallbackThumbnail.Rotation; }
        }

        public ProcessingServicePriority Priority
        {
            get;
            set;
        }

        public void RequestThumbnailRefresh()
        {
            this.fallbackThumbnail.RequestThumbnailRefresh();
        }

        public void NotifyThumbnailRefreshRequested()
        {
            // Changes no state; both events prompt listeners to read the status and bitmap again.
            RaiseStatusChanged();
            RaiseBitmapChanged();
        }

        public void NotifyCorrectedThumbnailRequested(System.Threading.CancellationToken cancellationToken)
        {
            //Nothing to do on this level, level context is the raw
        }

        /// When the thumbnail uses a context, the thumbnail is the result from the context.
        /// Then the refresh is detected from the context callback.
        private void RegisterEvents()
        {
            this.thumbnailProvider.NewImageAvailable += this.OnNewImageAvailable;
            this.thumbnailProvider.DisplayRotationChanged += this.OnDisplayRotationChanged;
        }

        private void UnregisterEvents()
        {
            this.thumbnailProvider.NewImageAvailable -= this.OnNewImageAvailable;
            this.thumbnailProvider.DisplayRotationChanged -= this.OnDisplayRotationChanged;
        }

        private void OnNewImageAvailable(ICustomizeContextSource context, IImage image, uint scale, Rectangle roi, Interfaces.ICorrectionSettings correctionSettings)
        {
            // If the conversion returns null, the field goes back to null and the fallback is
            // shown again.
            this.thumbnailBitmap = image.ToBitmapSource();
            if (this.thumbnailBitmap != null)
            {
                this.thumbnailBitmap.Freeze();
            }
            this.RaiseStatusChanged();
            this.RaiseBitmapChanged();
        }

        private void RaiseBitmapChanged()
        {
            // Copied to a local so that an unsubscribe between the check and the call cannot
            // invoke null.
            var bitmapChangedCallback = this.BitmapChanged;
            if (bitmapChangedCallback != null)
            {
                bitmapChangedCallback(this);
            }
        }

        private void RaiseStatusChanged()
        {
            var bitmapStatusChangedCallback = this.BitmapStatusChanged;
            if (bitmapStatusChangedCallback != null)
            {
                bitmapStatusChangedCallback(this);
            }
        }

        private void OnDisplayRotationChanged(ICustomizeContextThumbnailProvider obj)
        {
            // No rotation is stored here; listeners re-read Rotation, which comes from the
            // fallback.
            this.RaiseBitmapChanged();
        }
    }
}
