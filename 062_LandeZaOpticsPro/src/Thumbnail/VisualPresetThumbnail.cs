/*
 * Presents a visual preset as a thumbnail whose bitmap is rendered by the preset itself.
 * RequestThumbnailRefresh and NotifyThumbnailRefreshRequested only forward to the thumbnail
 * service. Rendering happens in NotifyCorrectedThumbnailRequested, which moves Status through
 * Loading to Loaded or NotLoaded and stores a frozen bitmap. Rotation is fixed at construction
 * from the source's EXIF metadata, and Dispose asks the service to cancel this thumbnail.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PostSharp.Patterns.Contracts;
using System;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LandeZa.OpticsPro.Thumbnail
{
    class VisualPresetThumbnail : IThumbnail, IDisposable
    {
        private readonly IVisualPreset visualPreset;
        private readonly IThumbnailService thumbnailService;
        private readonly IDopSource source;
        private readonly IDOPMetadata metadata;

        public VisualPresetThumbnail([NotNull] IVisualPreset visualPreset, [NotNull] IThumbnailService thumbnailService)
        {
            this.visualPreset = visualPreset;
            this.thumbnailService = thumbnailService;

            source = this.visualPreset.DopSource;
            // The preset's source must be an IDopFileSource, otherwise the cast throws. A missing
            // EXIF rotation is treated as 1 before conversion.
            metadata = ((IDopFileSource)source).Metadata;
            Rotation = LandeZa.OpticsPro.DopCommon.ExifHelper.GetRotationFromExif(metadata.Rotation ?? 1);
        }

        #region IThumbnail Members

        /// <inheritdoc />
        public event Action<IThumbnail> BitmapChanged;

        /// <inheritdoc />
        public event Action<IThumbnail> BitmapStatusChanged;

        public BitmapSource ThumbnailBitmap { get; private set; }
        private ThumbnailStatus status;
        /// <summary>
        /// The setter ignores assignments equal to the current value, so BitmapStatusChanged fires
        /// only on a real transition, such as Loaded to Loading, and not on a repeated Loading.
        /// </summary>
        public ThumbnailStatus Status
        {
            get
            {
                return status;
            }

            private set
            {
                if (status == value)
                {
                    return;
                }

                status = value;
                RaiseStatusChanged();
            }
        }

        public ImageRotation Rotation { get; private set; }

        public ProcessingServicePriority Priority { get; set; }
        public void RequestThumbnailRefresh()
        {
            thumbnailService.RequestThumbnailRefresh(this);
        }

        public void NotifyThumbnailRefreshRequested()
        {
            thumbnailService.RequestCorrectedThumbnail(this);
        }

        /// <summary>
        /// The bitmap is produced by the preset's ProcessBitmap call within this method in 24-bit
        /// RGB. A null result clears ThumbnailBitmap so a stale image is not kept.
        /// </summary>
        public void NotifyCorrectedThumbnailRequested(CancellationToken cancellationToken)
        {
            Status = ThumbnailStatus.Loading;

            BitmapSource source = visualPreset.ProcessBitmap(PixelFormats.Rgb24);

            if (source != null)
            {
                // Freezing makes the WPF bitmap read-only and usable from threads other than the
                // one that created it, before it is published through ThumbnailBitmap.
                source.Freeze();
                ThumbnailBitmap = source;
                Status = ThumbnailStatus.Loaded;
            }
            else
            {
                ThumbnailBitmap = null;
                Status = ThumbnailStatus.NotLoaded;
            }
        }

        public void Dispose()
        {
            thumbnailService.CancelThumbnail(this);
        }
        #endregion

        private void RaiseStatusChanged()
        {
            BitmapStatusChanged?.Invoke(this);
        }
    }
}
