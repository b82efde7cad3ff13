/*
 * Exposes the current image's path, EXIF exposure values, rotations and the viewport's point of
 * interest and zoom as bindable properties. The view model tracks the provider's current source
 * image and raises property-change notifications when the provider, that image's rotation or the
 * viewport controller signals a change. Handlers are attached in the constructor and must be
 * detached by calling Cleanup. The rotation handler is moved from the old image to the new one
 * whenever the source image changes.
 */
namespace Solvanex.Viewer.Layers.OverlayLayer
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.CorrectionEngine.Metadata;
    using PelveNex.ViewModel;

    using Solvanex.Viewer.Interfaces.Image;
    using Solvanex.Viewer.Interfaces.Viewport;

    [ExcludeFromCodeCoverage]
    public class OverlayLayerViewModel : ViewModelBase
    {
        #region Fields

        private readonly ISourceImageProvider sourceImageProvider;
        private readonly IViewportTransformationController viewportTransformationController;

        /// <summary>
        /// The image whose RotationChanged event is currently handled; it may be null, in which
        /// case the EXIF and rotation properties return their defaults.
        /// </summary>
        private ISourceImage currentSource;

        #endregion

        #region Constructors and Destructors

        public OverlayLayerViewModel(
            ISourceImageProvider sourceImageProvider,
            IViewportTransformationController viewportTransformationController)
        {
            if (sourceImageProvider == null)
            {
                throw new ArgumentNullException("sourceImageProvider");
            }

            if (viewportTransformationController == null)
            {
                throw new ArgumentNullException("viewportTransformationController");
            }

            this.sourceImageProvider = sourceImageProvider;
            this.viewportTransformationController = viewportTransformationController;

            // Takes the image already loaded at construction, because SourceImageChanged only
            // reports later changes.
            this.currentSource = this.sourceImageProvider.SourceImage;

            this.RegisterEvents();

            // This overload attaches only to the image's RotationChanged and skips a null image.
            this.RegisterEvents(this.currentSource);
        }

        /// <summary>
        /// Detaches from the current image and then from the provider and viewport controller, so
        /// no handler keeps this view model reachable after the layer is disposed.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.UnregisterEvents(this.currentSource);
            this.UnregisterEvents();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Reads the provider's SourceImage directly rather than the tracked image, and gives an
        /// empty string when there is none.
        /// </summary>
        public string SourceImagePath
        {
            get
            {
                var result = string.Empty;

                if (this.sourceImageProvider.SourceImage != null)
                {
                    result = this.sourceImageProvider.SourceImage.ImagePath;
                }

                return result;
            }
        }

        /// <summary>
        /// Gives -1 when no image is loaded; otherwise the image's own lookup receives -1 as the
        /// default for the Aperture key.
        /// </summary>
        public double Apperture
        {
            get
            {
                return this.GetExifValueOrDefault(ExifKey.Aperture, -1d);
            }
        }

        public int ISO
        {
            get
            {
                // Uses the same -1 default scheme as the other EXIF properties, here as an int.
                return this.GetExifValueOrDefault(ExifKey.IsoSpeedRating, -1);
            }
        }

        public double Exposure
        {
            get
            {
                return this.GetExifValueOrDefault(ExifKey.ExposureTime, -1d);
            }
        }

        public ImageRotation ExifRotation
        {
            get
            {
                if (this.currentSource == null)
                {
                    return ImageRotation.None;
                }

                return this.currentSource.ExifRotation;
            }
        }

        public ImageRotation UserRotation
        {
            get
            {
                if (this.currentSource == null)
                {
                    return ImageRotation.None;
                }

                return this.currentSource.UserRotation;
            }
        }

        public ImageRotation Rotation
        {
            get
            {
                if (this.currentSource == null)
                {
                    return ImageRotation.None;
                }

                return this.currentSource.Rotation;
            }
        }

        /// <summary>
        /// Rounds each coordinate with Math.Round's default to-even mode, for example (10.5, 3.2)
        /// becomes (10, 3) and (11.5, 3.7) becomes (12, 4).
        /// </summary>
        public Point PointOfInterest
        {
            get
            {
                return new Point(
                    Math.Round(this.viewportTransformationController.PointOfInterest.X),
                    Math.Round(this.viewportTransformationController.PointOfInterest.Y));
            }
        }

        /// <summary>
        /// Zoom is a double narrowed to float for binding; the setter writes straight back to the
        /// controller.
        /// </summary>
        public float Scale
        {
            get
            {
                return (float)this.viewportTransformationController.Zoom;
            }

            set
            {
                this.viewportTransformationController.Zoom = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the default without a lookup when no image is tracked, so the EXIF properties
        /// never touch a null source.
        /// </summary>
        private T GetExifValueOrDefault<T>(ExifKey key, T defaultValue)
        {
            if (this.currentSource != null)
            {
                return this.currentSource.GetExifValueOrDefault(key, defaultValue);
            }

            return defaultValue;
        }

        private void RegisterEvents()
        {
            this.sourceImageProvider.SourceImageChanged += this.OnSourceImageChanged;
            this.viewportTransformationController.PointOfInterestChanged += this.OnPointOfInterestChanged;
            this.viewportTransformationController.ScaleChanged += this.OnScaleChanged;
        }

        private void UnregisterEvents()
        {
            this.sourceImageProvider.SourceImageChanged -= this.OnSourceImageChanged;
            this.viewportTransformationController.PointOfInterestChanged -= this.OnPointOfInterestChanged;
            this.viewportTransformationController.ScaleChanged -= this.OnScaleChanged;
        }

        /// <summary>
        /// Rotation events are per image, so they are handled separately from the provider and
        /// controller events and are switched together with currentSource.
        /// </summary>
        private void RegisterEvents(ISourceImage source)
        {
            if (source != null)
            {
                source.RotationChanged += this.OnRotationChanged;
            }
        }

        private void UnregisterEvents(ISourceImage source)
        {
            if (source != null)
            {
                source.RotationChanged -= this.OnRotationChanged;
            }
        }

        /// <summary>
        /// Handles the provider switching images; a null NewValue leaves the view model in its
        /// no-image state.
        /// </summary>
        private void OnSourceImageChanged(Interfaces.Helpers.EventArgs<ISourceImage> e)
        {
            // Detaching before replacing the field matters: otherwise the old image would keep
            // raising rotation notifications and hold a reference to this view model.
            this.UnregisterEvents(this.currentSource);
            this.currentSource = e.NewValue;
            this.RegisterEvents(this.currentSource);

            // Exif
            this.RaisePropertyChanged(() => this.SourceImagePath);
            // All EXIF-derived values are re-announced because each is read fresh from the new
            // image.
            this.RaisePropertyChanged(() => this.Apperture);
            this.RaisePropertyChanged(() => this.ISO);
            this.RaisePropertyChanged(() => this.Exposure);

            this.RaisePropertyChanged(() => this.ExifRotation);
            this.RaisePropertyChanged(() => this.UserRotation);
            this.RaisePropertyChanged(() => this.Rotation);
        }

        /// <summary>
        /// Any rotation change re-announces all three rotation properties, since the argument value
        /// is not used and Rotation may depend on both parts.
        /// </summary>
        private void OnRotationChanged(Interfaces.Helpers.EventArgs<ImageRotation> args)
        {
            this.RaisePropertyChanged(() => this.ExifRotation);
            this.RaisePropertyChanged(() => this.UserRotation);
            this.RaisePropertyChanged(() => this.Rotation);
        }

        private void OnPointOfInterestChanged(Interfaces.Helpers.EventArgs<Point> args)
        {
            this.RaisePropertyChanged(() => this.PointOfInterest);
        }

        /// <summary>
        /// Only the notification is raised; bindings then read the new zoom through Scale.
        /// </summary>
        private void OnScaleChanged(Interfaces.Helpers.EventArgs<double> args)
        {
            this.RaisePropertyChanged(() => this.Scale);
        }

        #endregion
    }
}
