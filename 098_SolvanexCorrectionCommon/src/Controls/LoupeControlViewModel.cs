/*
 * View model for a loupe that shows a cropped, frozen bitmap produced by a thumbnail provider,
 * with the loupe-centre controller positioning the region. Provider events drive its state: a
 * processing status updates the busy flags and invalidates the preview when the settings hash
 * changes, and a new image replaces the preview and marks it valid. A rotation change requests a
 * refresh and swaps the reported width and height. Moving the loupe centre invalidates the preview
 * and refreshes only while enabled. Cleanup detaches all handlers, saves the controller and
 * disposes the provider if it is disposable.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;
using PelveNex.UI;
using PelveNex.ViewModel;
using PelveNex.Logger.Extension;
using PelveNex.Helpers;
using Size = System.Windows.Size;
using Point = System.Windows.Point;

namespace Solvanex.Correction.Common.Controls
{
    /// <summary>
    /// State for a loupe view: busy flags, preview validity and the image, plus an enable switch
    /// and Cleanup for teardown.
    /// </summary>
    public interface ILoupeControlViewModel : INotifyPropertyChanged
    {
        bool IsProcessingRequested { get; }
        bool IsPreviewValid { get; }
        bool IsProcessingPreview { get; }
        bool IsEnabled { get; set; }
        BitmapSource Preview { get; }
        void Cleanup();
    }

    public class LoupeControlViewModel : ViewModelBase, ILoupeControlViewModel
    {
        private readonly ICustomizeContextThumbnailProvider thumbnailProvider;
        private readonly ILoupeCenterController loupeCenterController;
        private BitmapSource preview;
        private int displayRotation;
        private bool isProcessingPreview;
        private bool isProcessingRequested;
        private bool isPreviewValid;
        /// <summary>
        /// Hash from the last ProcessingStatusChanged; it starts at 0, so the first different hash
        /// reported invalidates the preview.
        /// </summary>
        private long lastSettingsHash;

        public LoupeControlViewModel(ICustomizeContextThumbnailProvider thumbnailProvider, ILoupeCenterController loupeCenterController)
        {
            if (thumbnailProvider == null)
                throw new ArgumentNullException("thumbnailProvider");
            if (loupeCenterController == null)
                throw new ArgumentNullException("loupeCenterController");
            this.thumbnailProvider = thumbnailProvider;
            this.loupeCenterController = loupeCenterController;
            // These subscriptions keep this view model reachable from the provider and controller
            // until Cleanup removes them.
            RegisterLoupeControllerEvents();
            RegisterThumbnailProviderEvents();
            displayRotation = RotationHelper.Instance.ConvertRotationToDegrees(this.thumbnailProvider.DisplayRotation);
        }

        public bool IsProcessingPreview
        {
            // Reads false while the provider is disabled, even if the stored flag is true; the
            // setter compares against the stored flag, so a notification can fire without the
            // visible value changing.
            get { return thumbnailProvider.IsEnabled && isProcessingPreview; }
            private set
            {
                if (value != isProcessingPreview)
                {
                    isProcessingPreview = value;
                    RaisePropertyChanged(() => IsProcessingPreview);
                }
            }
        }

        public bool IsProcessingRequested
        {
            get { return thumbnailProvider.IsEnabled && isProcessingRequested; }
            private set
            {
                if (value != isProcessingRequested)
                {
                    isProcessingRequested = value;
                    RaisePropertyChanged(() => IsProcessingRequested);
                }
            }
        }

        public bool IsPreviewValid
        {
            get { return isPreviewValid; }
            private set
            {
                if (value != isPreviewValid)
                {
                    isPreviewValid = value;
                    RaisePropertyChanged(() => IsPreviewValid);
                }
            }
        }

        public BitmapSource Preview
        {
            get { return preview; }
            private set
            {
                // Assigning null leaves IsPreviewValid unchanged; only a non-null image sets it
                // true. Each assignment also raises PreviewSize.
                preview = value;
                RaisePropertyChanged(() => Preview);
                if (preview != null)
                    IsPreviewValid = true;
                RaisePropertyChanged(() => PreviewSize);
            }
        }

        public Size PreviewSize
        {
            get
            {
                var rotation = thumbnailProvider.DisplayRotation;
                // Example: a controller size of 300x200 with a 90 or 270 degree rotation reports
                // 200x300; the int casts drop fractional parts only on this swapped path.
                if (rotation == ImageRotation.Clockwise90 || rotation == ImageRotation.Clockwise270)
                {
                    // in that case dimensions of the image are inverted (width = height and height = width)
                    // the bitmap image is not rotated 
                    return new Size((int)loupeCenterController.Size.Height, (int)loupeCenterController.Size.Width);
                }
                else
                    return loupeCenterController.Size;
            }
        }

        public int DisplayRotation
        {
            get { return displayRotation; }
            set
            {
                displayRotation = value;
                RaisePropertyChanged(() => DisplayRotation);
            }
        }

        public bool IsEnabled
        {
            get { return thumbnailProvider.IsEnabled; }
            set
            {
                // Writes through to the provider; enabling triggers a refresh, while disabling
                // leaves the stored busy flags set, though their getters then read false.
                thumbnailProvider.IsEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
                if (value)
                    RequestRefresh();
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            UnregisterThumbnailProviderEvents();
            UnregisterLoupeControllerEvents();
            // Handlers are detached first, so events raised while saving or disposing no longer
            // reach this view model.
            loupeCenterController.Save();
            (thumbnailProvider as IDisposable)?.Dispose();
        }

        private void RegisterLoupeControllerEvents()
        {
            loupeCenterController.LoupeCenterChanged += OnLoupeCenterChanged;
        }

        private void UnregisterLoupeControllerEvents()
        {
            loupeCenterController.LoupeCenterChanged -= OnLoupeCenterChanged;
        }

        private void RegisterThumbnailProviderEvents()
        {
            this.thumbnailProvider.NewImageAvailable += OnPreviewImageAvailable;
            this.thumbnailProvider.ProcessingStatusChanged += OnProcessingStatusChanged;
            this.thumbnailProvider.DisplayRotationChanged += OnRotationChanged;
        }

        private void UnregisterThumbnailProviderEvents()
        {
            this.thumbnailProvider.NewImageAvailable -= OnPreviewImageAvailable;
            this.thumbnailProvider.ProcessingStatusChanged -= OnProcessingStatusChanged;
            this.thumbnailProvider.DisplayRotationChanged -= OnRotationChanged;
        }

        private void OnPreviewImageAvailable(ICustomizeContextSource context, PelveNex.CorrectionEngine.Interfaces.Image.IImage image, uint scale, Rectangle roi, ICorrectionSettings correctionSettings)
        {
            // A null image is ignored and the previous preview stays shown.
            if (image != null)
            {
                // Keeps the region inside the image: x is held in 0..imageWidth-roiWidth, then the
                // width is cut to what remains. Example: image 1000 wide, roi X=950 Width=100
                // gives x=900, width=100; roi Width=1200 gives x=0, width=1000.
                double x = MathHelper.Clamp(roi.X, 0, Math.Max(image.Width - roi.Width, 0));
                double y = MathHelper.Clamp(roi.Y, 0, Math.Max(image.Height - roi.Height, 0));
                double width = MathHelper.Clamp(roi.Width, 0, image.Width - x);
                double height = MathHelper.Clamp(roi.Height, 0, image.Height - y);
                BitmapSource tPreview = image.ToBitmapSource(new Rect(x, y, width, height));
                // Freezing makes the bitmap immutable and usable from threads other than the one
                // that built it, which matters if this event is raised off the UI thread.
                tPreview.Freeze();
                Preview = tPreview;
            }
        }

        private void OnProcessingStatusChanged(IDopItem item, long hash, bool isProcessing)
        {
            // A new hash means the settings changed, so the shown image no longer matches them
            // until a new image arrives.
            if (hash != lastSettingsHash)
                IsPreviewValid = false;
            lastSettingsHash = hash;
            // The requested flag stays set while processing runs and clears only when the provider
            // reports idle.
            if (!isProcessing)
                IsProcessingRequested = false;
            IsProcessingPreview = isProcessing;
        }

        private void OnRotationChanged(ICustomizeContextThumbnailProvider provider)
        {
            RequestRefresh();
            // Rotation is stored in degrees for the view, and PreviewSize is raised again because
            // its width/height swap depends on rotation.
            DisplayRotation = RotationHelper.Instance.ConvertRotationToDegrees(thumbnailProvider.DisplayRotation);
            RaisePropertyChanged(() => PreviewSize);
        }

        private void OnLoupeCenterChanged(Point point)
        {
            IsPreviewValid = false;
            // Invalidation happens even when disabled, but the refresh does not; a disabled loupe
            // stays invalid until the IsEnabled setter refreshes it.
            if (IsEnabled)
                RequestRefresh();
        }

        private void RequestRefresh()
        {
            // Flags are set before calling the provider, so a status event raised during
            // RequestRefresh overrides them instead of being overwritten afterwards.
            IsProcessingRequested = true;
            IsProcessingPreview = true;
            thumbnailProvider.RequestRefresh();
        }

    }
}
