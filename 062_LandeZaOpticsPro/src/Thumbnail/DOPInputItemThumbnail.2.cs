/*
 * A thumbnail for an input item whose source is a file, kept in step with the availability of that
 * file. Its Status moves from kUnLoad to kLoading and then to kLoaded, kFail or kError.
 * Availability events turn kLoaded into kFail, and turn kFail back into kUnLoad so the next read
 * reloads it. Reading ThumbnailBitmap queues a validity check on a queue shared by all instances
 * and loads the image synchronously. ThumbnailBitmapAsynchronous instead asks the thumbnail
 * service for background loading. A customize context bound to the same item can push its own
 * image. The constructor subscribes to events on the holder, the source and the customize context
 * service, and Release removes those subscriptions.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Threading;

namespace LandeZa.OpticsPro.Thumbnail
{
    /// <summary>
    /// Default Thumbnail implementation for <see cref="IDopInputItem"/> take the best resolution on disk
    /// </summary>
    internal class DOPInputItemThumbnail : IThumbnail
    {
        /// <remarks>Customize Context Service</remarks>
        private static readonly ICustomizeContextService customizeContextService = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<ICustomizeContextService>();

        /// <remarks>Thumbnail service</remarks>
        private static readonly IThumbnailService ThumbnailService = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<IThumbnailService>();
        /// <remarks>Thumbnail Preview service notifier</remarks>
        private static readonly IThumbnailServiceNotifier ThumbnailServiceNotifier = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<IThumbnailService>() as IThumbnailServiceNotifier;

        /// <remarks>Backgroud queue for Checking file validity</remarks>
        private static readonly BackgroundQueue<DOPInputItemThumbnail> validityCheckingQueue = new BackgroundQueue<DOPInputItemThumbnail>(DoCheckValidity, new ThreadPoolThreadProvider());

        /// <summary>
        /// Constructor of the thumbnail
        /// </summary>
        /// <param name="inputItem">The <see cref="IDopInputItem"/> on wich we want to display thumbnail</param>
        internal DOPInputItemThumbnail(IDopInputItem inputItem)
        {
            // Only file sources are supported; any other source type makes the constructor throw
            // an ArgumentException.
            source = inputItem.Source as IDopFileSource;
            if (source == null)
            {
                throw new ArgumentException("inputItem");
            }
            thumbnailHolder = inputItem;
            thumbnailHolder.SourceChanged += new SourceChangedHandler(SourceChanged);
            Rotation = ImageRotation.kNoRotation;

            source.AvailabilityChanged += OnSourceAvailabilityChanged;

            // Because the customize context service is static, this subscription keeps the
            // instance reachable until Release is called.
            customizeContextService.CustomizeContextChanged += new CustomizeContextChangedHandler(CustomizeContextChanged);
        }

        private void OnSourceAvailabilityChanged()
        {
            UpdateAvailability(source.IsAvailable);
        }

        private void UpdateAvailability(bool isAvailable)
        {
            // Only two transitions happen here: loaded but gone becomes kFail, and failed but back
            // on a valid volume becomes kUnLoad. Every other state is left as it is, so kError
            // stays kError.
            if (Status == ThumbnailStatus.kLoaded
                && !isAvailable)
            {
                Status = ThumbnailStatus.kFail;
            }
            else if (Status == ThumbnailStatus.kFail
                && isAvailable
                && DopFileSourceHandler.ValidateVolume(source))
            {
                Status = ThumbnailStatus.kUnLoad;
            }
        }

        /// <summary>
        /// Check if the source is available
        /// </summary>
        /// <param name="workItem">The given Work item</param>
        private static void DoCheckValidity(IWorkItem<DOPInputItemThumbnail> workItem)
        {
            // Runs on a thread-pool thread for whichever thumbnail was queued, and works on its
            // current source.
            workItem.Item.source.CheckAvailability();
        }

        private void SourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            var sourceFile = newSource as IDopFileSource;
            if (sourceFile != null)
            {
                // The handler is moved from the old source to the new one, so only the current
                // source updates status. If the new source is not a file source, the old source is
                // kept.
                source.AvailabilityChanged -= OnSourceAvailabilityChanged;
                source = sourceFile;
                UpdateAvailability(source.IsAvailable);
                source.AvailabilityChanged += OnSourceAvailabilityChanged;
                RequestValidityCheck();
            }
        }

        /// <summary>
        /// Load and cache 'Thumbnail preview'
        /// </summary>
        /// <seealso cref="ThumbnailBitmap"/>
        public void LoadThumbnail()
        {
            // Loading runs only from kUnLoad. Repeated reads of a loaded, failed or errored
            // thumbnail do not touch the disk again.
            if (Status == ThumbnailStatus.kUnLoad)
            {
                // Setting kLoading notifies the service and clears any previous bitmap through the
                // Status setter.
                Status = ThumbnailStatus.kLoading;
                if (!File.Exists(source.FullPath))
                {
                    Status = ThumbnailStatus.kFail;
                    return;
                }

                if (!DopFileSourceHandler.ValidateVolume(source))
                {
                    Status = ThumbnailStatus.kFail;
                    return;
                }

                IImage image = null;
                try
                {
                    // The shared options turn off reading of Exif, maker notes and XMP sidecars.
                    // If an exception is thrown, it is logged and the image stays null, which ends
                    // in kError.
                    image = ImageIO.Instance.LoadSmallImage(source.FullPath, (FileFormat) (-1), loadImageOptions);
                }
                catch (Exception e)
                {
                    Log.Helper.Image().Warn(e, "Unable to load preview for image: '{0}'", source.FullPath);
                }

                // The bitmap is converted before the image is disposed. It is frozen so that
                // threads other than the one that created it can read it.
                var bi = image == null ? null : image.ToBitmapSource();
                if (image != null)
                    image.Dispose();
                if (bi != null)
                {
                    bi.Freeze();
                }

                // The bitmap is set before kLoaded, because the Status setter keeps the bitmap
                // only for kLoaded. A missing file or volume gives kFail, while a failed decode
                // gives kError.
                if (bi != null)
                {
                    ThumbnailBitmap = bi;
                    Status = ThumbnailStatus.kLoaded;
                }
                else
                {
                    Status = ThumbnailStatus.kError;
                }
            }
        }

        /// <summary>
        /// Clear the thumbnail (dispose if disposable)
        /// </summary>
        public void Release()
        {
            // Removal works with new delegate instances because delegates compare equal by target
            // and method.
            customizeContextService.CustomizeContextChanged -= new CustomizeContextChangedHandler(CustomizeContextChanged);
            thumbnailHolder.SourceChanged -= new SourceChangedHandler(SourceChanged);
            source.AvailabilityChanged -= OnSourceAvailabilityChanged;
        }

        /// <summary>
        /// Notify thumbnail is Changed 
        /// For example when loaded
        /// </summary>
        private void OnPreviewChanged()
        {
            ThumbnailServiceNotifier.OnThumbnailChanged(this);
        }

        /// <summary>
        /// Notify thumbnail preview status is Changed 
        /// For example when loading failed
        /// </summary>
        private void OnPreviewStatusChanged()
        {
            ThumbnailServiceNotifier.OnThumbnailStatusChanged(this);
        }

        #region Members

        private IDopFileSource source;
        private readonly IDopInputItem thumbnailHolder;

        private BitmapSource thumbnailBitmap;
        private ThumbnailStatus status;

        private void CustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            // A context counts for this thumbnail only when its source's associated item is this
            // holder. The old context's handler is removed and the new one's is added.
            if (oldContext != null &&
                oldContext.Source != null &&
                oldContext.Source.AssociatedItem == (Source as IDopItem))
            {
                oldContext.ThumbnailImageChanged -= ThumbnailImageChanged;
            }
            if (newContext != null &&
                newContext.Source != null &&
                newContext.Source.AssociatedItem == (Source as IDopItem))
            {
                // If the new context already has a thumbnail, its lowest-scale image is applied at
                // once, without waiting for a change event.
                source.CheckAvailability(); //Source changes on new customize context
                newContext.ThumbnailImageChanged += new Action<IImageBase>(ThumbnailImageChanged);
                var thmb = newContext.Thumbnail;
                if (thmb != null)
                {
                    var image = thmb.GetImage(thmb.LowestScale);
                    if (image != null)
                    {
                        ThumbnailImageChanged(image.GetInternalImage());
                    }
                }
            }
        }

        /// <summary>
        /// Set a new BitmapSource and Invalidate the associated UIElement
        /// </summary>
        /// <returns>The BitmapSource cached</returns>
        public BitmapSource ThumbnailBitmap
        {
            // This read is synchronous. In the kUnLoad state it loads the image on the calling
            // thread before returning.
            get
            {
                RequestValidityCheck();
                LoadThumbnail();
                return thumbnailBitmap;
            }
            private set
            {
                // Every assignment notifies the service, including the null assignment made by the
                // Status setter.
                thumbnailBitmap = value;
                OnPreviewChanged();
            }
        }

        /// <summary>
        /// Gets the <see cref="BitmapSource"/> associated like the thumbnail.
        /// </summary>
        /// <returns>The <see cref="BitmapSource"/></returns>
        public BitmapSource ThumbnailBitmapAsynchronous
        {
            get
            {
                // Never loads on the caller's thread. It returns the current bitmap, which may be
                // null, and asks for background loading only while the status is kUnLoad.
                RequestValidityCheck();
                RequestBackgroundLoadingIfNeeded();
                return thumbnailBitmap;
            }
        }

        private void RequestValidityCheck()
        {
            // Every read of either bitmap property queues a check, and the queue is shared by all
            // thumbnails.
            validityCheckingQueue.AddWorkItem(this);
        }

       /// <summary>
        /// Makes the background thread query the metadatas
        /// </summary>
        private void RequestBackgroundLoadingIfNeeded()
        {
            if (Status == ThumbnailStatus.kUnLoad)
            {
                ThumbnailService.RequestBackgroundLoading(this);
            }
        }

        /// <summary>
        /// Gets or sets Rotation
        /// </summary>
        public ImageRotation Rotation { get; private set; }

        /// <summary>
        /// Gets or sets Status
        /// </summary>
        public ThumbnailStatus Status
        {
            get { return status; }
            private set
            {
                status = value;
                OnPreviewStatusChanged();
                // The order is notify first, then clear the bitmap for any status other than
                // kLoaded, which raises a second, preview-changed notification.
                if (status != ThumbnailStatus.kLoaded)
                {
                    ThumbnailBitmap = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets Source
        /// </summary>
        public IHasThumbnail Source { get { return thumbnailHolder; } }

        private static readonly LoadImageOptions loadImageOptions = new LoadImageOptions {Exif = false, MakerNote = false, XMPSidecar = false};

        /// <param name="image">the image to use to draw the thumbnail and the rotation</param>
        private void ThumbnailImageChanged(IImageBase image)
        {
            // Runs later on the dispatcher at DataBind priority. It sets Rotation from the source
            // metadata, using 1 when no rotation value is present, and replaces the bitmap without
            // changing Status.
            DispatcherHelper.DispatchAsync(new Action(() =>
            {
                var previewImage = image.ToBitmapSource();
                previewImage.Freeze();

                Rotation = ExifHelper.GetRotationFromExif(source.Metadata.Rotation.GetValueOrDefault(1));

                ThumbnailBitmap = previewImage;
            }), DispatcherPriority.DataBind);
        }
        #endregion
    }
}
