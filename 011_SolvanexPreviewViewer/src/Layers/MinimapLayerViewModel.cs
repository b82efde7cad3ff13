/*
 * Drives a minimap that shows a thumbnail of the source image and a rectangle marking the part of
 * the corrected image the main viewport currently shows. Transform changes from the viewport
 * controller recompute the minimap size, the rectangle and its rotation. Source image changes swap
 * the thumbnail and move the BitmapChanged subscription to the new one. A left-button click or
 * drag in the minimap is scaled back into corrected-image output coordinates and written to the
 * controller's point of interest. Cleanup must be called to detach the handlers attached in the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using Solvanex.UI.Helpers;
using PelveNex.UI;
using PelveNex.ViewModel;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using GalaSoft.MvvmLight.Command;
using PostSharp.Patterns.Contracts;
using EventArgs = System.EventArgs;

namespace Solvanex.Preview.Viewer.Layers
{
    public class MinimapLayerViewModel : ViewModelBase
    {
        /// <summary>
        /// Longest side of the whole minimap, border included. The image area inside it is this
        /// value minus four border thicknesses.
        /// </summary>
        private readonly double minimapMaxSize;
        private readonly IViewportTransformationController viewportTransformationController;
        private readonly ISourceImageProvider sourceImageProvider;
        private readonly ICorrectedImageProvider correctedImageProvider;
        private readonly IZoomController zoomController;

        /// <summary>
        /// Thumbnail whose BitmapChanged event this view model is subscribed to, or null when the
        /// source image offers none. UpdateThumbnail and UnregisterEvents unsubscribe from it.
        /// </summary>
        private IThumbnail thumbnail;

        private ImageSource thumbnailBitmap;
        private bool isExpanded;
        private bool isViewportVisible;

        /// <summary>
        /// Border widths are divided by the screen scale factor. For example, at a scale factor of
        /// 2, MinimapThickness and ViewportInnerThickness are 0.5 and ViewportOuterThickness is 1.
        /// </summary>
        public static readonly double MinimapThickness = 1f / ScreenHelper.Instance.ScaleFactor;
        public static readonly double ViewportOuterThickness = 2f / ScreenHelper.Instance.ScaleFactor;
        public static readonly double ViewportInnerThickness = 1f / ScreenHelper.Instance.ScaleFactor;

        /// <summary>
        /// Carries the left-button state and the pointer position to the mouse commands. Pan treats
        /// the position as relative to the minimap image area.
        /// </summary>
        internal class MouseEvent
        {
            public MouseEvent(MouseButtonState leftButton, Point position)
            {
                LeftButton = leftButton;
                Position = position;
            }

            public MouseButtonState LeftButton { get; private set; }

            public Point Position { get; private set; }
        }

        /// <summary>
        /// The PostSharp NotNull contracts reject null dependencies before the body runs.
        /// </summary>
        public MinimapLayerViewModel([NotNull] IViewportTransformationController viewportTransformationController,
                                     [NotNull] ISourceImageProvider sourceImageProvider,
                                     [NotNull] ICorrectedImageProvider correctedImageProvider,
                                     [NotNull] IZoomController zoomController,
                                     bool isExpanded)
        {
            // With a thickness of 1, this is 204, which leaves the image area's longer side at
            // 200.
            minimapMaxSize = 200 + 4*MinimapThickness;

            this.viewportTransformationController = viewportTransformationController;
            this.sourceImageProvider = sourceImageProvider;
            this.correctedImageProvider = correctedImageProvider;
            this.zoomController = zoomController;
            this.isExpanded = isExpanded;

            // Loads the first thumbnail before the handlers are attached. A source image that does
            // not implement IHasThumbnail leaves Thumbnail null.
            UpdateThumbnail(sourceImageProvider.SourceImage as IHasThumbnail);

            // Both commands run only while the left button is pressed and the zoom is not
            // fit-to-view, so hovering, or clicking at fit zoom, does not pan.
            MouseMoveCommand = new RelayCommand<MouseEvent>(OnMouseMove, CanPan);
            MouseDownCommand = new RelayCommand<MouseEvent>(OnMouseDown, CanPan);

            // Cleanup removes these subscriptions. Until it runs, the controller and provider hold
            // references to this view model.
            RegisterEvents();
        }

        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                }
            }
        }

        public bool IsViewportVisible
        {
            get
            {
                return isViewportVisible;
            }
            set
            {
                if (isViewportVisible != value)
                {
                    isViewportVisible = value;
                    RaisePropertyChanged(() => IsViewportVisible);
                }
            }
        }

        public ImageRotation ViewportRotation { get; private set; }

        public Size MinimapSize { get; private set; }

        public Rect ViewportBounds { get; private set; }

        public ImageSource Thumbnail
        {
            get
            {
                return thumbnailBitmap;
            }
            private set
            {
                thumbnailBitmap = value;
                RaisePropertyChanged(() => Thumbnail);
            }
        }

        public ImageRotation ThumbnailRotation { get; private set; }

        public ICommand MouseDownCommand { get; private set; }

        public ICommand MouseMoveCommand { get; private set; }

        public override void Cleanup()
        {
            base.Cleanup();

            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            viewportTransformationController.TransformChanged += OnTransformChanged;
            sourceImageProvider.SourceImageChanged += OnSourceImageChanged;
        }

        private void UnregisterEvents()
        {
            viewportTransformationController.TransformChanged -= OnTransformChanged;
            sourceImageProvider.SourceImageChanged -= OnSourceImageChanged;

            if (thumbnail != null)
            {
                thumbnail.BitmapChanged -= OnThumbnailBitmapChanged;
            }
        }

        /// <summary>
        /// A viewport with zero or negative size returns early and keeps the previous state. A
        /// missing corrected image hides the rectangle instead. The three notifications are raised
        /// only after all the values are set.
        /// </summary>
        private void OnTransformChanged()
        {
            var correctedImage = correctedImageProvider.CorrectedImage;

            if (viewportTransformationController.ScaledViewportSize.Width <= 0 ||
                viewportTransformationController.ScaledViewportSize.Height <= 0)
            {
                return;
            }

            if (correctedImage == null)
            {
                IsViewportVisible = false;
                return;
            }

            IsViewportVisible = true;

            ViewportRotation = viewportTransformationController.Rotation;

            MinimapSize = GetMinimapSize(correctedImage);

            var minimapImageSize = GetMinimapImageSize();
            var bounds = GetViewportBounds(correctedImage, minimapImageSize);

            ViewportBounds = ClampViewport(bounds, minimapImageSize);

            RaisePropertyChanged(() => ViewportRotation);
            RaisePropertyChanged(() => ViewportBounds);
            RaisePropertyChanged(() => MinimapSize);
        }

        /// <summary>
        /// Scales the output size so its longer side equals minimapMaxSize while keeping the aspect
        /// ratio. For example, a 4000x3000 output with a maximum of 204 gives 204x153.
        /// </summary>
        private Size GetMinimapSize(ICorrectedImage correctedImage)
        {
            var size = Math.Max(correctedImage.OutputSize.Width, correctedImage.OutputSize.Height);
            return new Size(correctedImage.OutputSize.Width*minimapMaxSize/size,
                            correctedImage.OutputSize.Height*minimapMaxSize/size);
        }

        /// <summary>
        /// Subtracts two border thicknesses on each side. With a thickness of 1, a 204x153 minimap
        /// gives a 200x149 image area.
        /// </summary>
        private Size GetMinimapImageSize()
        {
            return new Size(MinimapSize.Width - 4 * MinimapThickness, MinimapSize.Height - 4 * MinimapThickness);
        }

        /// <summary>
        /// Centers the visible region on the point of interest in output coordinates, then scales
        /// it into the image area. For example, with a 4000x3000 output, a 200x150 area, a 1000x500
        /// visible size and a point of interest of (2000,1500), the result is
        /// x=(2000-500)*200/4000=75, y=62.5, width 50, height 25.
        /// </summary>
        private Rect GetViewportBounds(ICorrectedImage correctedImage, Size minimapImageSize)
        {
            var visibleRectSize = GetViewportSize();

            // At a quarter or three-quarter turn, the on-screen width spans the image's height, so
            // the visible size is swapped before mapping.
            if (viewportTransformationController.Rotation == ImageRotation.Clockwise90 ||
                viewportTransformationController.Rotation == ImageRotation.Clockwise270)
            {
                var temp = visibleRectSize.Width;
                visibleRectSize.Width = visibleRectSize.Height;
                visibleRectSize.Height = temp;
            }

            var outputSize = correctedImage.OutputSize;
            var pointOfInterest = viewportTransformationController.PointOfInterest;

            return new Rect((pointOfInterest.X - visibleRectSize.Width / 2) * minimapImageSize.Width / outputSize.Width,
                            (pointOfInterest.Y - visibleRectSize.Height / 2) * minimapImageSize.Height / outputSize.Height,
                            minimapImageSize.Width * visibleRectSize.Width / outputSize.Width,
                            minimapImageSize.Height * visibleRectSize.Height / outputSize.Height);
        }

        /// <summary>
        /// Divides the scaled viewport size by the zoom to get its extent in output pixels. For
        /// example, 800x600 at zoom 2 covers 400x300.
        /// </summary>
        private Size GetViewportSize()
        {
            var scaledViewportSize = viewportTransformationController.ScaledViewportSize;
            var scale = viewportTransformationController.Zoom;

            return new Size(scaledViewportSize.Width / scale, scaledViewportSize.Height / scale);
        }

        /// <summary>
        /// A negative origin moves to 0 and the size shrinks by the same amount, then any overhang
        /// past the right or bottom edge is cut, and sizes never drop below 0. For example, in a
        /// 200-wide area, x=-10 with width 50 gives x=0 and width 40, and x=180 with width 50 gives
        /// width 20.
        /// </summary>
        private Rect ClampViewport(Rect bounds, Size minimapImageSize)
        {
            var boundsX = Math.Max(0, bounds.X);
            var boundsY = Math.Max(0, bounds.Y);
            var missingWidth = boundsX - bounds.X;
            var missingHeight = boundsY - bounds.Y;
            var boundsWidth = bounds.Width - missingWidth;
            var boundsHeight = bounds.Height - missingHeight;

            if (boundsX + boundsWidth > minimapImageSize.Width)
            {
                boundsWidth = Math.Max(0, minimapImageSize.Width - boundsX);
            }
            if (boundsY + boundsHeight > minimapImageSize.Height)
            {
                boundsHeight = Math.Max(0, minimapImageSize.Height - boundsY);
            }

            return new Rect(boundsX, boundsY, Math.Max(0, boundsWidth), Math.Max(0, boundsHeight));
        }

        private void OnMouseDown(MouseEvent args)
        {
            Pan(args.Position);
        }

        private void OnMouseMove(MouseEvent args)
        {
            Pan(args.Position);
        }

        /// <summary>
        /// Only the thumbnail changes here; the rectangle is recomputed on the next transform
        /// change.
        /// </summary>
        private void OnSourceImageChanged(Solvanex.Viewer.Interfaces.Helpers.EventArgs<ISourceImage> e)
        {
            UpdateThumbnail(e.NewValue as IHasThumbnail);
            RaisePropertyChanged(() => Thumbnail);
        }

        /// <summary>
        /// Unsubscribes from the old thumbnail first, so bitmap changes from a previous image no
        /// longer reach this view model.
        /// </summary>
        private void UpdateThumbnail(IHasThumbnail thumbnailHolder)
        {
            if (thumbnail != null)
            {
                thumbnail.BitmapChanged -= OnThumbnailBitmapChanged;
            }

            if (thumbnailHolder != null)
            {
                thumbnail = thumbnailHolder.GetThumbnail();
                // Requests a refresh, publishes the current bitmap right away, and only then
                // subscribes for later updates.
                thumbnail.RequestThumbnailRefresh();
                OnThumbnailBitmapChanged(thumbnail);
                thumbnail.BitmapChanged += OnThumbnailBitmapChanged;
            }
            else
            {
                thumbnail = null;
                OnThumbnailBitmapChanged(null);
            }
        }

        /// <summary>
        /// A null thumbnail or a missing source image clears the bitmap and resets the rotation to
        /// Clockwise0. ThumbnailRotation is raised in both branches.
        /// </summary>
        private void OnThumbnailBitmapChanged(IThumbnail thumbnail)
        {
            if (thumbnail == null || sourceImageProvider.SourceImage == null)
            {
                Thumbnail = null;
                ThumbnailRotation = ImageRotation.Clockwise0;
            }
            else
            {
                Thumbnail = thumbnail.ThumbnailBitmap;

                // The rotation reads the field this.thumbnail, not the parameter, which shares its
                // name. It combines the source's user rotation with the thumbnail's own rotation,
                // then subtracts the viewport rotation so the thumbnail lines up with the rotated
                // view.
                ThumbnailRotation = RotationHelper.Instance
                                                  .ComputeDisplayRotation(sourceImageProvider.SourceImage.UserRotation,
                                                                          this.thumbnail.Rotation)
                                                  .Subtract(viewportTransformationController.Rotation);
            }

            RaisePropertyChanged(()=>ThumbnailRotation);
        }

        private bool CanPan(MouseEvent args)
        {
            return args.LeftButton == MouseButtonState.Pressed && !zoomController.IsFit;
        }

        /// <summary>
        /// Reverses GetViewportBounds' scaling: the minimap point becomes the new viewport center.
        /// For example, (100,75) in a 200x150 area of a 4000x3000 output gives (2000,1500). Without
        /// a corrected image, the input is ignored.
        /// </summary>
        private void Pan(Point newPosition)
        {
            var correctedImage = correctedImageProvider.CorrectedImage;
            if (correctedImage == null)
            {
                return;
            }

            var minimapImageSize = GetMinimapImageSize();
            var pointOfInterestInMinimap =
                new Point(newPosition.X * correctedImage.OutputSize.Width / minimapImageSize.Width,
                          newPosition.Y * correctedImage.OutputSize.Height / minimapImageSize.Height);

            viewportTransformationController.PointOfInterest = pointOfInterestInMinimap;
        }
    }
}
