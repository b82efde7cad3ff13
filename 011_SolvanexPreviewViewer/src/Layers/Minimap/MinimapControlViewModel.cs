/*
 * Keeps the navigator minimap in step with the viewer: it shows a thumbnail of the source image
 * and a rectangle for the part of the corrected image the viewport shows, and lets a left-button
 * drag move that viewport. OnTransformChanged sets MinimapSize first and derives the inner image
 * size and the clamped rectangle from it. Pan later reads the same MinimapSize to map a pointer
 * position back to image coordinates. UpdateThumbnail swaps the thumbnail subscription, and
 * Cleanup detaches every handler.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Interfaces.UI;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.Extensions;
using PelveNex.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PostSharp.Patterns.Contracts;
using Solvanex.Analytics;
using Solvanex.UI.Helpers;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using PelveNex.UI;

namespace Solvanex.Preview.Viewer.Layers.Minimap
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using Solvanex.Analytics;
    using Solvanex.Mvvm;
    using Solvanex.Viewer.Interfaces.Helpers;
    using Solvanex.Viewer.Interfaces.Image;
    using Solvanex.Viewer.Interfaces.Viewport;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using PelveNex.Extensions;
    using PelveNex.Interfaces;
    using PelveNex.UI;
    using System.Windows.Input;
    using System.Windows.Threading;

    public class MinimapControlViewModel : ExpandablePanelViewModel
    {
        /// <summary>
        /// Border thicknesses are divided by ScreenHelper's ScaleFactor; with a factor of 2,
        /// MinimapThickness is 0.5 and ViewportOuterThickness is 1.
        /// </summary>
        public static readonly double MinimapThickness = 1 / ScreenHelper.Instance.ScaleFactor;
        public static readonly double ViewportOuterThickness = 2 / ScreenHelper.Instance.ScaleFactor;
        public static readonly double ViewportInnerThickness = 1 / ScreenHelper.Instance.ScaleFactor;

        /// <summary>
        /// Longest side of the whole minimap, border included; the image area inside it is 4 *
        /// MinimapThickness smaller on each axis.
        /// </summary>
        private readonly double minimapMaxSize;

        private readonly IViewportTransformationController viewportTransformationController;
        private readonly ISourceImageProvider sourceImageProvider;
        private readonly ICorrectedImageProvider correctedImageProvider;
        private readonly IZoomController zoomController;
        private readonly IDispatcherHelper dispatcherHelper;

        private IThumbnail thumbnail;
        private ImageSource thumbnailBitmap;
        private ImageRotation thumbnailRotation;
        private bool isMinimapVisible;

        public MinimapControlViewModel(
            IViewportTransformationController viewportTransformationController,
            ISourceImageProvider sourceImageProvider,
            ICorrectedImageProvider correctedImageProvider,
            IZoomController zoomController,
            IDispatcherHelper dispatcherHelper)
            : this(viewportTransformationController, sourceImageProvider, correctedImageProvider, zoomController, dispatcherHelper, Properties.Settings.Default)
        {
        }

        internal MinimapControlViewModel(
            [NotNull] IViewportTransformationController viewportTransformationController,
            [NotNull] ISourceImageProvider sourceImageProvider,
            [NotNull] ICorrectedImageProvider correctedImageProvider,
            [NotNull] IZoomController zoomController,
            [NotNull] IDispatcherHelper dispatcherHelper,
            Properties.Settings settings)
            : base(settings, WidgetsVisibility.NavigatorContent)
        {
            // With a ScaleFactor of 1 this is 174, so once GetMinimapImageSize subtracts 4 the
            // image area's longer side is 170.
            this.minimapMaxSize = 170 + 4 * MinimapThickness;

            this.viewportTransformationController = viewportTransformationController;
            this.sourceImageProvider = sourceImageProvider;
            this.correctedImageProvider = correctedImageProvider;
            this.zoomController = zoomController;
            this.dispatcherHelper = dispatcherHelper;

            // Shows the current thumbnail, if any, before events are hooked, so the minimap has a
            // bitmap without waiting for SourceImageChanged.
            UpdateThumbnail(sourceImageProvider.SourceImage as IHasThumbnail);

            // Both commands use CanPan as their can-execute check, which requires the left button
            // down and zoomController.IsFit false.
            MouseMoveCommand = new RelayCommand<MouseEvent>(OnMouseMove, CanPan);
            MouseDownCommand = new RelayCommand<MouseEvent>(OnMouseDown, CanPan);

            RegisterEvents();
        }

        public bool IsMinimapVisible
        {
            get { return isMinimapVisible; }
            private set
            {
                // Notifies only on a real change, through dispatcherHelper.DispatchSync at Normal
                // priority; ThumbnailBitmap follows the same pattern.
                if (isMinimapVisible != value)
                {
                    isMinimapVisible = value;
                    dispatcherHelper.DispatchSync(() => RaisePropertyChanged(() => IsMinimapVisible), DispatcherPriority.Normal);
                }
            }
        }

        public ImageRotation ViewportRotation { get; private set; }

        /// <summary>
        /// Written only by OnTransformChanged and left at 0 by 0 until that method first completes;
        /// GetMinimapImageSize, and through it Pan, read this value.
        /// </summary>
        public Size MinimapSize { get; private set; }

        public Rect ViewportBounds { get; private set; }

        public ImageSource ThumbnailBitmap
        {
            get { return thumbnailBitmap; }
            private set
            {
                if (thumbnailBitmap != value)
                {
                    thumbnailBitmap = value;
                    dispatcherHelper.DispatchSync(() => RaisePropertyChanged(() => ThumbnailBitmap), DispatcherPriority.Normal);
                }
            }
        }

        public ImageRotation ThumbnailRotation
        {
            get { return thumbnailRotation; }
            private set
            {
                if (thumbnailRotation != value)
                {
                    thumbnailRotation = value;
                    RaisePropertyChanged(() => ThumbnailRotation);
                }
            }
        }

        public bool IsFit => zoomController.IsFit;

        public ICommand MouseDownCommand { get; private set; }

        public ICommand MouseMoveCommand { get; private set; }

        /// <summary>
        /// Detaches every handler RegisterEvents added, plus the current thumbnail's BitmapChanged
        /// handler.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            viewportTransformationController.TransformChanged += OnTransformChanged;
            sourceImageProvider.SourceImageChanged += OnSourceImageChanged;
            correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
            zoomController.ZoomChanged += OnZoomControllerZoomChanged;
        }

        private void UnregisterEvents()
        {
            zoomController.ZoomChanged -= OnZoomControllerZoomChanged;
            correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
            sourceImageProvider.SourceImageChanged -= OnSourceImageChanged;
            viewportTransformationController.TransformChanged -= OnTransformChanged;
            if (thumbnail != null)
            {
                thumbnail.BitmapChanged -= OnThumbnailBitmapChanged;
            }
        }

        /// <summary>
        /// A new corrected image invalidates the bitmap and the rectangle, so the minimap stays
        /// hidden until the next full OnTransformChanged.
        /// </summary>
        private void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
        {
            ThumbnailBitmap = null;
            IsMinimapVisible = false;
        }

        private void OnTransformChanged()
        {
            // Unless ScaledViewportSize passes IsPositive, the previous rectangle and visibility
            // stay as they were.
            if (!viewportTransformationController.ScaledViewportSize.IsPositive())
            {
                return;
            }

            var correctedImage = correctedImageProvider.CorrectedImage;
            // A missing or uninitialized corrected image also leaves the previous state unchanged.
            if (correctedImage == null || !correctedImage.IsInitialized)
            {
                return;
            }

            ViewportRotation = viewportTransformationController.Rotation;
            // MinimapSize must be assigned before GetMinimapImageSize, which reads the property
            // rather than taking a parameter.
            MinimapSize = GetMinimapSize(correctedImage);
            var minimapImageSize = GetMinimapImageSize();
            var viewportBounds = GetViewportBounds(correctedImage, minimapImageSize);
            ViewportBounds = ClampViewport(viewportBounds, minimapImageSize);

            // The three notifications are raised in one synchronous dispatch, and only after all
            // three values are set.
            dispatcherHelper.DispatchSync(() =>
            {
                RaisePropertyChanged(() => ViewportRotation);
                RaisePropertyChanged(() => ViewportBounds);
                RaisePropertyChanged(() => MinimapSize);
            }, DispatcherPriority.Normal);

            IsMinimapVisible = true;
        }

        private void OnZoomControllerZoomChanged()
        {
            RaisePropertyChanged(nameof(IsFit));
        }

        /// <summary>
        /// Scales OutputSize so its longer side equals minimapMaxSize and the aspect ratio is kept;
        /// for example, 6000 by 4000 with a maximum of 174 gives 174 by 116.
        /// </summary>
        private Size GetMinimapSize(ICorrectedImage correctedImage)
        {
            var greaterSize = Math.Max(correctedImage.OutputSize.Width, correctedImage.OutputSize.Height);
            return new Size(
                correctedImage.OutputSize.Width * minimapMaxSize / greaterSize,
                correctedImage.OutputSize.Height * minimapMaxSize / greaterSize);
        }

        /// <summary>
        /// Inner image area is the minimap minus 4 * MinimapThickness on each axis; for example,
        /// 174 by 116 becomes 170 by 112 at thickness 1.
        /// </summary>
        private Size GetMinimapImageSize()
        {
            return new Size(
                MinimapSize.Width - 4 * MinimapThickness,
                MinimapSize.Height - 4 * MinimapThickness);
        }

        /// <summary>
        /// Centres a rectangle of the visible image size on PointOfInterest and scales it from
        /// output pixels to minimap pixels. For example, an output 6000 wide, an area 170 wide, a
        /// viewport 1200 wide and a point at X 3000 give X = (3000 - 600) * 170 / 6000 = 68 and a
        /// width of 34.
        /// </summary>
        private Rect GetViewportBounds(ICorrectedImage correctedImage, Size minimapImageSize)
        {
            var viewportSize = GetViewportSize();
            // At 90 or 270 degrees the screen's width runs along the image's height, so the two
            // viewport sides are swapped before mapping.
            if (viewportTransformationController.Rotation == ImageRotation.Clockwise90 ||
                viewportTransformationController.Rotation == ImageRotation.Clockwise270)
            {
                var temp = viewportSize.Width;
                viewportSize.Width = viewportSize.Height;
                viewportSize.Height = temp;
            }

            var outputSize = correctedImage.OutputSize;
            var pointOfInterest = viewportTransformationController.PointOfInterest;
            return new Rect(
                (pointOfInterest.X - viewportSize.Width / 2) * minimapImageSize.Width / outputSize.Width,
                (pointOfInterest.Y - viewportSize.Height / 2) * minimapImageSize.Height / outputSize.Height,
                minimapImageSize.Width * viewportSize.Width / outputSize.Width,
                minimapImageSize.Height * viewportSize.Height / outputSize.Height);
        }

        /// <summary>
        /// Divides the scaled viewport size by Zoom to get its extent in output pixels; for
        /// example, 600 by 400 at zoom 0.5 covers 1200 by 800.
        /// </summary>
        private Size GetViewportSize()
        {
            var scaledViewportSize = viewportTransformationController.ScaledViewportSize;
            var zoom = viewportTransformationController.Zoom;
            return new Size(scaledViewportSize.Width / zoom, scaledViewportSize.Height / zoom);
        }

        /// <summary>
        /// Moves a negative left or top edge to 0 and shrinks the size by the overhang, then trims
        /// anything past the right or bottom edge of the image area. For example, X -10 with width
        /// 34 becomes X 0 with width 24, and no width or height ends up negative.
        /// </summary>
        private Rect ClampViewport(Rect bounds, Size minimapImageSize)
        {
            var left = Math.Max(0, bounds.X);
            var top = Math.Max(0, bounds.Y);
            var deltaX = left - bounds.X;
            var deltaY = top - bounds.Y;
            var width = bounds.Width - deltaX;
            var height = bounds.Height - deltaY;

            if ((left + width) > minimapImageSize.Width)
            {
                width = Math.Max(0, minimapImageSize.Width - left);
            }

            if ((top + height) > minimapImageSize.Height)
            {
                height = Math.Max(0, minimapImageSize.Height - top);
            }

            return new Rect(left, top, Math.Max(0, width), Math.Max(0, height));
        }

        private void OnMouseDown(MouseEvent args)
        {
            Pan(args.Position);
        }

        private void OnMouseMove(MouseEvent args)
        {
            Pan(args.Position);
        }

        private void OnSourceImageChanged(EventArgs<ISourceImage> e)
        {
            UpdateThumbnail(e.NewValue as IHasThumbnail);
        }

        /// <summary>
        /// Detaches the old thumbnail first so its later bitmap changes can't overwrite the new
        /// one's. It then asks the new thumbnail to refresh, shows its current bitmap at once, and
        /// subscribes for later changes.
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
                thumbnail.RequestThumbnailRefresh();
                OnThumbnailBitmapChanged(thumbnail);
                thumbnail.BitmapChanged += OnThumbnailBitmapChanged;
            }
            else
            {
                // A source image that isn't IHasThumbnail, or no source image at all, clears the
                // bitmap and resets the rotation to Clockwise0.
                thumbnail = null;
                OnThumbnailBitmapChanged(null);
            }
        }

        private void OnThumbnailBitmapChanged(IThumbnail newThumbnail)
        {
            var sourceImage = sourceImageProvider.SourceImage;
            if (newThumbnail == null || sourceImage == null)
            {
                ThumbnailBitmap = null;
                ThumbnailRotation = ImageRotation.Clockwise0;
                return;
            }

            ThumbnailBitmap = newThumbnail.ThumbnailBitmap;
            // Combines the user rotation with the thumbnail's own rotation into a display
            // rotation, then subtracts the viewport's rotation from it.
            ThumbnailRotation = RotationHelper.Instance.ComputeDisplayRotation(sourceImage.UserRotation, thumbnail.Rotation).Subtract(viewportTransformationController.Rotation);
        }

        private bool CanPan(MouseEvent args)
        {
            return args.LeftButton == MouseButtonState.Pressed && !zoomController.IsFit;
        }

        /// <summary>
        /// Reverses the scaling in GetViewportBounds: a point in the minimap image area is scaled
        /// to output pixels and becomes the new PointOfInterest. For example, X 85 in an area 170
        /// wide over an output 6000 wide gives 3000.
        /// </summary>
        private void Pan(Point newPosition)
        {
            var correctedImage = correctedImageProvider.CorrectedImage;
            if (correctedImage == null)
            {
                return;
            }

            var minimapImageSize = GetMinimapImageSize();
            var pointOfInterest = new Point(
                newPosition.X * correctedImage.OutputSize.Width / minimapImageSize.Width,
                newPosition.Y * correctedImage.OutputSize.Height / minimapImageSize.Height);

            viewportTransformationController.PointOfInterest = pointOfInterest;
        }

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
    }
}
