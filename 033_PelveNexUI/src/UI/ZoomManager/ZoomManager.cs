using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.ViewModel;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;

namespace PelveNex.UI.UI.ZoomManager
{
    /// <summary>
    /// Features:
    ///   - Point of Interest independent from Zoom handling
    ///   - Coordinates transformations (Screen to Image / Image to Screen)
    ///   - Single Orientation/ImageSize/ViewportSize change notification
    /// Consumer <see cref="IZoomManagerWheelOperation"/>
    /// </summary>
    public class ZoomManager : ViewModelBase
    {
        private const double DefaultZoom = 1.0;
        private const double DefaultZoomFit = 0.25;
        private const double DefaultZoomMax = 16.0;
        private const double DefaultZoomMin = 0.01;
        /// <summary>
        /// Static, so the flag is shared by every ZoomManager. A fit on one instance marks all
        /// instances as fitted, and SetZoom on any instance clears the flag for all.
        /// </summary>
        private static bool isFit = true;

        private int orientation;
        private double zoom;
        private readonly double zoomMax;
        private readonly double zoomMin;
        private System.Windows.Size imageSize;
        private System.Windows.Size viewportSize;
        private bool imageSizeValid = false;
        /// <summary>
        /// Stored in relative form, not in image pixels. PointOfInterest converts it back using the
        /// current zoom, image size, viewport size and orientation.
        /// </summary>
        private System.Windows.Point pointOfInterest;

        /// <summary>
        /// Fired when <see cref="ImageSize"/> value changes.
        /// </summary>
        public event Action<Size> ImageSizeChanged;

        /// <summary>
        /// Fired when <see cref="Orientation"/> value changes.
        /// </summary>
        public event Action<int> OrientationChanged;

        /// <summary>
        /// Fired when something changes in this object (values, etc.).
        /// </summary>
        public event Action<ZoomManager> Changed;

        /// <summary>
        /// Fired when <see cref="ViewportSize"/> value changes.
        /// </summary>
        public event Action<Size> ViewportSizeChanged;

        /// <summary>
        /// Fired when value of <see cref="Zoom"/> is changed.
        /// </summary>
        public event Action<ZoomManager> SynchronizeZoom;

        /// <summary>
        /// Fired when value of <see cref="PointOfInterest"/> is changed.
        /// </summary>
        public event Action<ZoomManager> SynchronizePoi;

        /// <summary>
        /// Builds with default zoom minimum, zoom maximum and zoom values.
        /// </summary>
        public ZoomManager()
            : this(DefaultZoomMin, DefaultZoomMax, DefaultZoom)
        {
            // void
        }

        /// <summary>
        /// Builds with default zoom value.
        /// </summary>
        /// <param name="zoomMin">Minimum zoom value.</param>
        /// <param name="zoomMax">Maximum zoom value.</param>
        public ZoomManager(double zoomMin, double zoomMax)
            : this(zoomMin, zoomMax, DefaultZoom)
        {
            // void
        }

        /// <summary>
        /// Builds with given zoom minimum, zoom maximum and zoom.
        /// </summary>
        /// <param name="zoomMin">Minimum zoom value.</param>
        /// <param name="zoomMax">Maximum zoom value.</param>
        /// <param name="zoom">Default zoom value.</param>
        public ZoomManager(double zoomMin, double zoomMax, double zoom)
        {
            // The limits are assigned before Zoom. The constructor's zoom goes straight to the
            // setter and is not clamped.
            this.zoomMin = zoomMin;
            this.zoomMax = zoomMax;
            this.Zoom = zoom;

            // The image size is not valid yet, so this returns false. The point of interest keeps
            // its default until SetImageSize supplies the first valid size.
            this.ResetPointOfInterest();
        }

        /// <summary>
        /// Gets actual size value of the image.
        /// </summary>
        public Size ImageSize
        {
            get
            {
                return this.imageSize;
            }

            private set
            {
                // Equal sizes raise no event, so handlers see only real changes.
                if (this.imageSize == value)
                {
                    return;
                }

                this.imageSize = value;
                this.OnPropertyChanged<Size>(this.ImageSizeChanged, value);
            }
        }

        /// <summary>
        /// Gets actual orientation of the image.
        /// </summary>
        public int Orientation
        {
            get
            {
                return this.orientation;
            }

            private set
            {
                if (this.orientation == value)
                {
                    return;
                }

                this.orientation = value;
                this.OnPropertyChanged<int>(this.OrientationChanged, value);
            }
        }

        /// <summary>
        /// Gets actual point of interest value.
        /// This point is the center of the viewport.
        /// </summary>
        public Point PointOfInterest
        {
            get
            {
                return ZoomManagerUtils.RelativeToAbsolutePoint(this.pointOfInterest, Zoom, this.ImageSize, this.ViewportSize, this.Orientation);
            }

            private set
            {
                // The comparison is made in relative form, so assigning the same absolute point
                // raises no SynchronizePoi.
                var relativePointOfInterest = ZoomManagerUtils.AbsoluteToRelativePoint(value, Zoom, this.ImageSize, this.ViewportSize, this.Orientation);
                if (this.pointOfInterest == relativePointOfInterest)
                {
                    return;
                }

                this.pointOfInterest = relativePointOfInterest;
                this.RaiseSynchronizePoi();
            }
        }

        /// <summary>
        /// Gets actual size value of the viewport.
        /// </summary>
        public Size ViewportSize
        {
            get
            {
                return this.viewportSize;
            }

            private set
            {
                if (this.viewportSize == value)
                {
                    return;
                }

                this.viewportSize = value;
                this.OnPropertyChanged<Size>(this.ViewportSizeChanged, value);
            }
        }

        /// <summary>
        /// Gets actual zoom value.
        /// </summary>
        public double Zoom
        {
            get
            {
                return this.zoom;
            }

            private set
            {
                if (MathHelper.IsDifferentThan(this.zoom, value, double.Epsilon))
                {
                    this.zoom = value;

                    // Bindings go through ScaleFactor, and Zoom raises no PropertyChanged of its
                    // own, so ScaleFactor is the property notified.
                    this.RaisePropertyChanged(() => this.ScaleFactor);
                    this.RaiseSynchronizeZoom();
                }
            }
        }

        /// <summary>
        /// Accessor to <see cref="IsFit"/>.
        /// </summary>
        public bool IsFit
        {
            get { return isFit; }
            private set { isFit = value; }
        }

        /// <summary>
        /// Gets actual value to set zoom to, to fit the image to the viewport.
        /// </summary>
        public double ZoomFit
        {
            get
            {
                // Falls back to 0.25 until both sizes are known. The result is always clamped to
                // [ZoomMin, ZoomMax], which is 0.01 to 16 by default.
                var zoomFit = DefaultZoomFit;
                if (this.IsImageValid() && this.IsViewportValid())
                {
                    zoomFit = ZoomManagerUtils.ComputeFitToScreenZoomValue(this.ImageSize, this.ViewportSize, this.Orientation);
                }

                return MathHelper.Clamp(zoomFit, this.ZoomMin, this.ZoomMax);
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor.
        /// </summary>
        public double ScaleFactor
        {
            get
            {
                return this.zoom;
            }

            // Goes through SetZoom, so the value is clamped, IsFit is cleared, and nothing happens
            // while the image size is invalid.
            set
            {
                this.SetZoom(value, true);
            }
        }

        /// <summary>
        /// Gets actual value of the maximum zoom possible.
        /// </summary>
        public double ZoomMax
        {
            get
            {
                return this.zoomMax;
            }
        }

        /// <summary>
        /// Gets actual value of the minimum zoom possible.
        /// </summary>
        public double ZoomMin
        {
            get
            {
                return this.zoomMin;
            }
        }

        /// <summary>
        /// The absolute point of interest is narrowed to float.
        /// </summary>
        public float PanX
        {
            get { return (float) this.PointOfInterest.X; }
        }

        public float PanY
        {
            get { return (float) this.PointOfInterest.Y; }
        }

        /// <summary>
        /// Converts degrees angle to radians.
        /// </summary>
        public static double DegToRad(double angle)
        {
            // Example: 90 gives π/2, about 1.5708.
            return System.Math.PI * angle / 180.0;
        }

        /// <summary>
        /// Converts degrees angle to radians.
        /// </summary>
        public static double DegToRad(int angle)
        {
            return ZoomManager.DegToRad((double)angle);
        }

        /// <summary>
        /// Sets the point of interest to center of the <see cref="ImageSize"/>.
        /// </summary>
        public bool CenterPointOfInterestOnImage()
        {
            return this.SetPointOfInterest(ZoomManagerUtils.ComputeImageCenter(this.ImageSize));
        }

        /// <summary>
        /// Returns value of scale that can be used in correction engine for preview.
        /// </summary>
        public uint ComputeProcessingScale()
        {
            // The cast truncates. Zoom 0.1 gives 1/0.36 ≈ 2.78, so 2. Zoom 0.25 gives 1/0.51 ≈
            // 1.96, so 1. Any zoom above 0.74 gives 0.
            const double processingCoeff = 0.26;

            return (uint)(1 / (this.Zoom + processingCoeff));
        }

        /// <summary>
        /// Sets actual value of zoom to such an amount that the image fits the viewport.
        /// </summary>
        /// <param name="clampZoom">
        /// True when need to be sure the computed zoom is inside min/max zoom limits.
        /// </param>
        public bool FitToScreen(bool clampZoom)
        {
            // Requires both a valid viewport and a valid image; otherwise the zoom is left
            // untouched.
            if (!this.IsViewportValid() || !this.IsImageValid())
            {
                return false;
            }

            // The shared flag is set before the zoom changes. Linked managers test it in
            // OnSynchronizeZoom, so they do not copy a fit zoom.
            IsFit = true;

            // ZoomFit is already clamped, so clampZoom set to false cannot reject it.
            this.InternalSetZoom(this.ZoomFit, clampZoom);
            this.OnPropertyChanged<ZoomManager>(this.Changed, this);

            return true;
        }

        /// <summary>
        /// Gets the rectangle area of interest in the image space.
        /// Content of this rectangle is the current viewport content.
        /// </summary>
        public Rect GetViewportRegionOfInterest(bool inImageSpace)
        {
            return this.GetViewportRegionOfInterest(this.Orientation, inImageSpace);
        }

        /// <summary>
        /// Gets the rectangle area of interest in the image space.
        /// Content of this rectangle is the current viewport content.
        /// </summary>
        public Rect GetViewportRegionOfInterest(int orientation, bool inImageSpace)
        {
            return this.GetViewportRegionOfInterest(this.ImageSize, orientation, inImageSpace);
        }

        /// <summary>
        /// Gets the rectangle area of interest in the image space.
        /// Content of this rectangle is the current viewport content.
        /// </summary>
        public Rect GetViewportRegionOfInterest(Size imageSize, int orientation, bool inImageSpace)
        {
            // Rebuilds the absolute point of interest from the stored relative one, using the
            // given image size and orientation rather than the current ones.
            return this.GetViewportRegionOfInterest(ZoomManagerUtils.RelativeToAbsolutePoint(this.pointOfInterest, Zoom, imageSize, this.ViewportSize, orientation), imageSize, orientation, inImageSpace);
        }

        /// <summary>
        /// Gets the rectangle area of interest in the image space.
        /// Content of this rectangle is the current viewport content.
        /// </summary>
        public Rect GetViewportRegionOfInterest(Point poi, Size imageSize, int orientation, bool inImageSpace)
        {
            return ZoomManagerUtils.ComputeViewportRect(imageSize, this.ViewportSize, imageSize, poi, this.Zoom, orientation, inImageSpace);
        }

        /// <summary>
        /// Converts an image point to a screen point and stores 
        /// result into <see cref="screenPoint"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ImageToScreen(Point imagePoint, ref Point screenPoint)
        {
            return this.ImageToScreen(this.ViewportSize, imagePoint, ref screenPoint);
        }

        /// <summary>
        /// Converts an image relative point to an image point and stores 
        /// result into <see cref="image"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ImageRelativeToImage(Point relative, ref Point image)
        {
            // Expects a valid ImageSize. Example: relative (0.5, 0.25) on a 4000×3000 image gives
            // (2000, 750).
            image.X = relative.X * ImageSize.Width;
            image.Y = relative.Y * ImageSize.Height;

            return true;
        }

        /// <summary>
        /// Converts an image point to an image relative point and stores 
        /// result into <see cref="relative"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ImageToImageRelative(Point image, ref Point relative)
        {
            // Expects a non-zero ImageSize; the result is not range-checked.
            relative.X = image.X / ImageSize.Width;
            relative.Y = image.Y / ImageSize.Height;

            return true;
        }

        /// <summary>
        /// Converts an image relative point to a screen point and stores 
        /// result into <see cref="screen"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ImageRelativeToScreen(Point relative, ref Point screen)
        {
            // relative is a by-value copy, so converting it in place leaves the caller's point
            // unchanged.
            return this.ImageRelativeToImage(relative, ref relative) && this.ImageToScreen(ViewportSize, relative, ref screen);
        }

        /// <summary>
        /// Converts an image point to a screen point and stores 
        /// result into <see cref="screenPoint"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ImageToScreen(Size screenSize, Point imagePoint, ref Point screenPoint)
        {
            var rawScreenPoint = new Vector2D((float) imagePoint.X, (float) imagePoint.Y).Transform(this.ImageToScreenTransform(screenSize));

            // The π in the rotation negates both axes, and subtracting from the screen size undoes
            // that. With orientation 0, an 800-wide screen, Zoom 2 and POI x 500, image x 510
            // gives 400 − 20 = 380 raw, then 420.
            screenPoint.X = screenSize.Width - rawScreenPoint.x;
            screenPoint.Y = screenSize.Height - rawScreenPoint.y;

            return true;
        }

        public bool ImageToScreen(Vector2D imagePoint, ref Vector2D screenPoint)
        {
            var rawScreenPoint = imagePoint.Transform(this.ImageToScreenTransform());

            // Same axis flip as the Point overload, against the current viewport size.
            screenPoint.x = (float) this.ViewportSize.Width - rawScreenPoint.x;
            screenPoint.y = (float) this.ViewportSize.Height - rawScreenPoint.y;

            return true;
        }

        public bool ImageToScreenRelative(Point imagePoint, ref Point screenPoint)
        {
            if (!this.IsImageValid())
            {
                return false;
            }

            if (!this.ImageToScreen(imagePoint, ref screenPoint))
            {
                return false;
            }

            screenPoint.X = screenPoint.X / ViewportSize.Width;
            screenPoint.Y = screenPoint.Y / ViewportSize.Height;

            return true;
        }

        // Preview Screen coordinates with center origin
        public PelveNex.GPU.Transform2D ImageToScreenTransform()
        {
            return this.ImageToScreenTransform(this.ViewportSize);
        }

        // Preview Screen coordinates with center origin
        public Transform2D ImageToScreenTransform(Size screenSize)
        {
            var roi = this.GetViewportRegionOfInterest(this.ImageSize, this.Orientation, true);

            // The pivot is the centre of the region of interest in image space, not
            // PointOfInterest read directly.
            var poi = new Point(roi.X + (roi.Width / 2.0), roi.Y + (roi.Height / 2.0));

            return this.ImageToScreenTransform(poi, screenSize, this.Orientation);
        }

        public PelveNex.GPU.Transform2D ImageToScreenTransform(Point poi, Size screenSize, int orientation)
        {
            // RENDERING PROCEDURE
            // (starting in the center of the re-rendered rect)
            // 1. Off-center to poi
            // 2. Scale for zoom
            // 3. Rotate for display orientation
            // 4. Re-center in full-size rect

            var imageToViewport = new Transform2D();
            var viewportToOriented = new Transform2D();
            var orientedToScreen = new Transform2D();

            var imageToScreen = imageToViewport
                .Offset(new Vector2D(poi).Scale(-1.0f))
                .Scale((float) this.Zoom);

            // Adding π turns the result upside down; the callers flip it back against the screen
            // size.
            viewportToOriented = viewportToOriented.Rotate(new Rotation2D((float)(ZoomManager.DegToRad(orientation) + Math.PI)));

            orientedToScreen = orientedToScreen.Offset(new Vector2D((float) (screenSize.Width / 2.0), (float) (screenSize.Height / 2.0)));

            return imageToScreen.Transform(viewportToOriented).Transform(orientedToScreen);
        }

        /// <summary>
        /// Update Point Of Interest with the given offset values.
        /// Even with clipping when the point of interest is out source.
        /// </summary>
        /// <param name="panX">Value to add to the x axis.</param>
        /// <param name="panY">Value to add to the y axis.</param>
        /// <returns>True when operation succeed.</returns>
        public bool PanViewport(double panX, double panY)
        {
            // panY is subtracted while panX is added, so the two axes move in opposite senses.
            // Returns false while the image size is invalid.
            return this.SetPointOfInterest(new Point(this.PointOfInterest.X + (panX / this.Zoom), this.PointOfInterest.Y - (panY / this.Zoom)));
        }

        /// <summary>
        /// Resets <see cref="PointOfInterest"/> value.
        /// </summary>
        /// <returns>True when image is valid.</returns>
        public bool ResetPointOfInterest()
        {
            return this.CenterPointOfInterestOnImage();
        }

        /// <summary>
        /// Converts a screen point to an image point and stores 
        /// result into <see cref="imagePoint"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ScreenToImage(Point screenPoint, ref Point imagePoint)
        {
            return this.ScreenToImage(this.ViewportSize, screenPoint, ref imagePoint);
        }

        /// <summary>
        /// Converts a screen point to an image point and stores 
        /// result into <see cref="imagePoint"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ScreenToImage(Size screenSize, Point screenPoint, ref Point imagePoint)
        {
            // Mirrors ImageToScreen: the screen point is flipped against the screen size before
            // the inverse transform is applied.
            var i = new Vector2D((float)(screenSize.Width - screenPoint.X), (float)(screenSize.Height - screenPoint.Y));

            var rawImagePoint = i.Transform(this.ScreenToImageTransform(screenSize));

            imagePoint.X = rawImagePoint.x;
            imagePoint.Y = rawImagePoint.y;

            // imagePoint is written even when the result is false. Inside means 0 ≤ X < width and
            // 0 ≤ Y < height.
            return imagePoint.X >= 0.0 && imagePoint.Y >= 0.0 && imagePoint.X < this.imageSize.Width && imagePoint.Y < this.imageSize.Height;
        }

        public bool ScreenToImage(Size screenSize, Size customImageSize, Point screenPoint, ref Point imagePoint)
        {
            var i = new Vector2D((float)(screenSize.Width - screenPoint.X), (float)(screenSize.Height - screenPoint.Y));

            var rawImagePoint = i.Transform(this.ScreenToImageTransform(screenSize, customImageSize));

            imagePoint.X = rawImagePoint.x;
            imagePoint.Y = rawImagePoint.y;

            return imagePoint.X >= 0.0 && imagePoint.Y >= 0.0 && imagePoint.X < customImageSize.Width && imagePoint.Y < customImageSize.Height;
        }

        /// <summary>
        /// Converts a screen point to an image point and stores 
        /// result into <see cref="imagePoint"/>.
        /// </summary>
        /// <returns>True if conversion succeed.</returns>
        public bool ScreenToImageRelative(Point screenPoint, ref Point imagePoint)
        {
            if (!this.IsImageValid())
            {
                return false;
            }

            // Only an invalid image returns false. A point outside the image still gives relative
            // values outside 0..1.
            this.ScreenToImage(screenPoint, ref imagePoint);

            imagePoint.X = imagePoint.X / ImageSize.Width;
            imagePoint.Y = imagePoint.Y / ImageSize.Height;

            return true;
        }

        public PelveNex.GPU.Transform2D ScreenToImageTransform()
        {
            return this.ScreenToImageTransform(this.ViewportSize);
        }

        // Preview Screen coordinates with center origin
        public PelveNex.GPU.Transform2D ScreenToImageTransform(Size screenSize)
        {
            return this.ScreenToImageTransform(screenSize, this.ImageSize, this.Orientation);
        }

        public PelveNex.GPU.Transform2D ScreenToImageTransform(Size screenSize, Size imageSize)
        {
            return this.ScreenToImageTransform(screenSize, imageSize, this.Orientation);
        }

        // Preview Screen coordinates with center origin
        public PelveNex.GPU.Transform2D ScreenToImageTransform(Size screenSize, Size imageSize, int orientation)
        {
            // RENDERING PROCEDURE
            // (starting in the center of the re-rendered rect)
            // 1. Off-center
            // 2. Unrotate from display orientation
            // 3. Unscale from zoom
            // 4. Off-center from poi

            var screenToOriented = new Transform2D();
            var orientedToViewport = new Transform2D();
            var viewportToImage = new Transform2D();

            var screenToImage = screenToOriented.Offset(new Vector2D((float) (-screenSize.Width / 2.0), (float) (-screenSize.Height / 2.0)));

            orientedToViewport = orientedToViewport.Rotate(new Rotation2D((float)(-(ZoomManager.DegToRad(orientation) + Math.PI))));

            // The point of interest is rebuilt for the given image size, screen size and
            // orientation, so custom sizes stay consistent with it.
            var poi = ZoomManagerUtils.RelativeToAbsolutePoint(this.pointOfInterest, this.Zoom, imageSize, screenSize, orientation);

            // Inverts ImageToScreenTransform in reverse order: offset, unrotate, unscale, then add
            // the point of interest back.
            viewportToImage = viewportToImage.Scale((float) (1.0 / this.Zoom));
            viewportToImage = viewportToImage.Offset(new Vector2D(poi));

            return screenToImage.Transform(orientedToViewport).Transform(viewportToImage);
        }

        /// <summary>
        /// Checks if the given size is the same as <see cref="ImageSize"/>.
        /// This function is useful when the image size is about to be recomputed and
        /// the new size can be stored without side-effects.
        /// </summary>
        public bool NeedsNewImageSize(Size size)
        {
            // Until a valid size has been stored, every size counts as new.
            if (!this.imageSizeValid)
            {
                return true;
            }

            return ImageSize != size;
        }

        /// <summary>
        /// Sets actual size of the image.
        /// </summary>
        public void SetImageSize(Size size, int orientation)
        {
            // An invalid size keeps the old ImageSize but marks it invalid. SetZoom,
            // SetPointOfInterest and ViewAt then refuse until a valid size arrives.
            if (!ZoomManagerUtils.IsSizeValid(size))
            {
                this.imageSizeValid = false;
                return;
            }

            // Set before the early return, so sending the same valid size again after an invalid
            // one makes it valid again.
            this.imageSizeValid = true;

            if (this.ImageSize == size
                && this.Orientation == orientation)
            {
                // Nothing to do
                return;
            }

            // Captured before ImageSize changes. Only the first valid size centres the point of
            // interest; later sizes keep the relative one.
            var firstTimeSize = !ZoomManagerUtils.IsSizeValid(this.ImageSize);

            // Orientation is set first, so OrientationChanged handlers still see the old
            // ImageSize.
            this.Orientation = orientation;
            this.ImageSize = size;

            if (firstTimeSize)
            {
                // POI must be centered on image by default
                this.SetPointOfInterest(new Point(size.Width / 2.0, size.Height / 2.0));
            }

            // A single Changed is raised after orientation, size and point of interest are all
            // updated.
            this.OnPropertyChanged<ZoomManager>(this.Changed, this);
        }

        /// <summary>
        /// Sets actual point of interest.
        /// </summary>
        /// <returns>True when succeeds.</returns>
        public bool SetPointOfInterest(Point poi)
        {
            if (!this.imageSizeValid)
            {
                return false;
            }

            var result = this.InternalSetPointOfInterest(poi);
            // Changed fires even when the point of interest did not move.
            this.OnPropertyChanged<ZoomManager>(this.Changed, this);

            return result;
        }

        /// <summary>
        /// Sets actual size of the viewport.
        /// </summary>
        public void SetViewportSize(Size size)
        {
            // Invalid sizes are ignored and the previous viewport is kept.
            if (!ZoomManagerUtils.IsSizeValid(size)
                || this.ViewportSize == size)
            {
                return;
            }

            this.ViewportSize = size;
            this.OnPropertyChanged<ZoomManager>(this.Changed, this);
        }

        /// <summary>
        /// Sets actual value of the zoom.
        /// </summary>
        /// <param name="clampZoom">
        /// True when need to be sure the computed zoom is inside min/max zoom limits.
        /// </param>
        /// <returns>True when value is set, false otherwise.</returns>
        public bool SetZoom(double zoomValue, bool clampZoom)
        {
            if (!this.IsImageValid())
            {
                return false;
            }

            // Cleared before the zoom changes, so linked managers, which test the shared flag,
            // follow this zoom.
            IsFit = false;

            // Note: zoom is inside (MinValue, MaxValue) as validated by internal sub function
            this.InternalSetZoom(zoomValue, clampZoom);
            this.OnPropertyChanged<ZoomManager>(this.Changed, this);

            return true;
        }

        /// <summary>
        /// Checks if <see cref="ImageSize"/> is valid.
        /// </summary>
        /// <returns>True if <see cref="ImageSize"/> is valid.</returns>
        public bool IsImageValid()
        {
            return this.imageSizeValid;
        }

        /// <summary>
        /// Checks if <see cref="ViewportSize"/> is valid.
        /// </summary>
        /// <returns>True if <see cref="ViewportSize"/> is valid.</returns>
        public bool IsViewportValid()
        {
            return ZoomManagerUtils.IsSizeValid(this.ViewportSize);
        }

        /// <summary>
        /// Sets POI AND actual value of the zoom at once.
        /// This ensures changed event comes out only at the end of the two value assignments.
        /// </summary>
        /// <param name="point">New POI value to set.</param>
        /// <param name="zoomValue">New zoom value to set.</param>
        /// <param name="clampZoom">
        /// True when need to be sure the computed zoom is inside min/max zoom limits.
        /// </param>
        /// <returns>Result of success of the correct value for POI and zoom.</returns>
        public bool ViewAt(Point poi, double zoomValue, bool clampZoom)
        {
           if (!this.imageSizeValid)
           {
               return false;
           }

           IsFit = false;

           // Zoom goes first because the point-of-interest setter converts using the current zoom.
           // If the zoom is rejected, the point of interest is not updated, but Changed is still
           // raised.
           var result = this.InternalSetZoom(zoomValue, clampZoom) && this.InternalSetPointOfInterest(poi);
           this.OnPropertyChanged<ZoomManager>(this.Changed, this);

           return result;
        }

        /// <summary>
        /// Sets POI AND actual value of the zoom at once.
        /// This ensures changed event comes out only at the end of the two value assignments.
        /// </summary>
        /// <param name="scaleCenter">New POI value to set.</param>
        /// <param name="zoomValue">New zoom value to set.</param>
        /// <param name="clampZoom">
        /// True when need to be sure the computed zoom is inside min/max zoom limits.
        /// </param>
        /// <returns>Result of success of the correct value for POI and zoom.</returns>
        public bool ViewAt(System.Drawing.Point scaleCenter, double zoomValue, bool clampZoom)
        {
           return this.ViewAt(new Point(scaleCenter.X, scaleCenter.Y), zoomValue, clampZoom);
        }

        /// <summary>
        /// Takes a point in standard coordinates (see <see cref="coordinates"/>)
        /// Returns coordinates rotated with screen orientation without any scale/offset.
        /// This is useful ex: to calibrate a zoom with 90? rotation between image axis and frame axis (histogram) 
        /// </summary>
        public Point RotateWithScreenOrientation(Point coordinates)
        {
            // Expects normalized coordinates and rotates them about (0.5, 0.5). Example:
            // orientation 90 maps (1, 0.5) to (0.5, 0).
            var rotTransform = new RotateTransform(-this.Orientation);
            var point = rotTransform.Transform(new Point(coordinates.X - 0.5, coordinates.Y - 0.5));
            point.Offset(0.5, 0.5);
            return point;
        }

        /// <summary>
        /// Sets actual point of interest.
        /// </summary>
        /// <returns>True when succeeds.</returns>
        private bool InternalSetPointOfInterest(Point poi)
        {
            this.PointOfInterest = poi;

            return true;
        }

        /// <summary>
        /// Sets actual value of the zoom.
        /// </summary>
        /// <param name="zoomValue">Zoom value to set.</param>
        /// <param name="clampZoom">
        /// True when need to be sure the computed zoom is inside min/max zoom limits.
        /// </param>
        /// <returns>True when value is set, false otherwise.</returns>
        private bool InternalSetZoom(double zoomValue, bool clampZoom)
        {
            if (!clampZoom)
            {
                if (zoomValue < this.ZoomMin || zoomValue > this.ZoomMax)
                {
                    return false;
                }
            }
            else
            {
                zoomValue = ZoomManagerUtils.ClampValue(zoomValue, this.ZoomMin, this.ZoomMax);
            }

            this.Zoom = zoomValue;

            return true;
        }

        /// <summary>
        /// Copying the delegate to a local means an unsubscribe between the test and the call
        /// cannot make it null.
        /// </summary>
        private void OnPropertyChanged<T>(Action<T> handler, T newValue)
        {
            var tmp = handler;
            if (tmp != null)
            {
                tmp(newValue);
            }
        }

        /// <summary>
        /// One-way: this manager follows other. Connect both ways for a mutual link. Each Connect
        /// needs a matching Disconnect, because other's events keep this manager reachable.
        /// </summary>
        public void Connect(ZoomManager other)
        {
            other.SynchronizeZoom += OnSynchronizeZoom;
            other.SynchronizePoi  += OnSynchronizePoi;
        }

        public void Disconnect(ZoomManager other)
        {
            other.SynchronizeZoom -= OnSynchronizeZoom;
            other.SynchronizePoi -= OnSynchronizePoi;
        }

        private void RaiseSynchronizeZoom()
        {
            var tmp = this.SynchronizeZoom;
            if (tmp != null)
            {
                tmp(this);
            }
        }

        private void RaiseSynchronizePoi()
        {
            var tmp = this.SynchronizePoi;
            if (tmp != null)
            {
                tmp(this);
            }
        }

        private void OnSynchronizeZoom(ZoomManager other)
        {
            if (other != null)
            {
                if (this.IsFit == false)
                {
                    // Follows only while the shared fit flag is clear. SetZoom clamps to this
                    // manager's own limits. Echoes between linked managers stop once the Zoom
                    // setter sees an unchanged value.
                    this.SetZoom(other.Zoom, true);
                }
            }
        }

        private void OnSynchronizePoi(ZoomManager other)
        {
            if (other != null)
            {
                // Copies the relative field and bypasses the setter, so there is no
                // SynchronizePoi, no Changed, and no loop between mutually linked managers. Each
                // view shows the same relative place at its own zoom.
                this.pointOfInterest = other.pointOfInterest;
            }
        }
        }
}
