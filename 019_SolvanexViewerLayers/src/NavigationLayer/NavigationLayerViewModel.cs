/*
 * Turns mouse and keyboard input on the image viewport into panning and zooming through the
 * viewport transformation and zoom controllers. A mouse press stores the cursor position, and
 * moves with the button pressed shift the point of interest by the drag distance until release.
 * Wheel and double-click zooms first map the cursor into output image coordinates, then change the
 * zoom. They then pick a new point of interest that keeps that image point under the cursor. Zoom
 * and image events keep the Cursor property in step with whether panning is possible.
 */
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Layers;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers.Properties;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.Extensions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Command;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.Layers.NavigationLayer
{
    public class NavigationLayerViewModel : ViewModelBase, INavigationLayerViewModel
    {
        readonly IViewportTransformationController viewportTransformationController;
        readonly IZoomController zoomController;
        readonly ICorrectedImageProvider correctedImageProvider;
        readonly IRotationHelper rotationHelper;
        readonly IScreenHelper screenHelper;

        /// <summary>
        /// Open-hand cursor, created once from a resource and shown while the view can be panned.
        /// </summary>
        readonly Cursor handCursor;

        public NavigationLayerViewModel(
            [NotNull] IViewportTransformationController viewportTransformationController,
            [NotNull] IZoomController zoomController,
            [NotNull] ICorrectedImageProvider correctedImageProvider,
            [NotNull] IRotationHelper rotationHelper,
            [NotNull] IScreenHelper screenHelper,
            [NotNull] ICursorsHelper cursorsHelper)
        {
            this.viewportTransformationController = viewportTransformationController;
            this.zoomController = zoomController;
            this.correctedImageProvider = correctedImageProvider;
            this.rotationHelper = rotationHelper;
            this.screenHelper = screenHelper;

            Zoom100PercentCommand = new RelayCommand(OnZoom100Percent);
            ZoomToFitCommand = new RelayCommand(OnZoomToFit);

            MouseDownCommand = new RelayCommand<Point>(OnMouseDown);
            MouseMoveCommand = new RelayCommand<object[]>(OnMouseMove, CanMove);
            MouseUpCommand = new RelayCommand<Point>(OnMouseUp);

            MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(OnMouseWheel);
            MouseDoubleClickCommand = new RelayCommand<Point>(OnMouseDoubleClick);

            handCursor = cursorsHelper.CreateWpfCursor(Resources.open_hand_cursor);

            RegisterEvents();
        }

        public override void Cleanup()
        {
            base.Cleanup();

            UnregisterEvents();
        }

        #region INavigationLayerViewModel Members

        public ICommand Zoom100PercentCommand { get; }

        public ICommand ZoomToFitCommand { get; }

        public ICommand MouseMoveCommand { get; }
        public ICommand MouseDownCommand { get; }
        public ICommand MouseUpCommand { get; }
        public ICommand MouseWheelCommand { get; }

        public ICommand MouseDoubleClickCommand { get; }

        /// <summary>
        /// Panning applies only when the image can be fitted and is not currently fitted.
        /// </summary>
        public bool CanPan
        {
            get { return zoomController.CanFit && !zoomController.IsFit; }
        }

        public Cursor Cursor
        {
            get
            {
                return CanPan ? this.handCursor : Cursors.Arrow;
            }
        }

        #endregion

        /// <summary>
        /// Position of the last press or move during a drag; null when no press is being tracked.
        /// </summary>
        Point? lastPosition;

        /// <summary>
        /// Moves the point of interest by the negated drag vector, so the image follows the
        /// pointer. For example, a move from (100,100) to (110,95) gives an offset of (10,-5) and
        /// passes (-10,5). Zero-length moves are skipped, and the stored position advances on every
        /// call so offsets do not add up.
        /// </summary>
        void Pan(Point newPosition)
        {
            if (lastPosition != null)
            {
                Vector offset = newPosition - lastPosition.Value;

                if (offset.LengthSquared > 0)
                {
                    viewportTransformationController.OffsetPointOfInterestFromViewport(offset * -1);
                }

                lastPosition = newPosition;
            }
        }

        /// <summary>
        /// The move command is enabled only while a drag is tracked and the image is not fitted;
        /// the parameters are not inspected.
        /// </summary>
        private bool CanMove(object[] parameters)
        {
            return !zoomController.IsFit && lastPosition.HasValue;
        }

        /// <summary>
        /// Expects parameters[0] to be the MouseButtonState and parameters[1] the Point; moves
        /// without a pressed button do nothing.
        /// </summary>
        private void OnMouseMove(object[] parameters)
        {
            if ((MouseButtonState)parameters[0] == MouseButtonState.Pressed)
            {
                Pan((Point)parameters[1]);
            }
        }

        private void OnMouseDown(Point mousePosition)
        {
            lastPosition = mousePosition;
        }

        private void OnMouseUp(Point mousePosition)
        {
            lastPosition = null;
        }

        private void OnMouseWheel(MouseWheelEventArgs e)
        {
            OnZoom(e.GetPosition(null), e.Delta);
        }

        /// <summary>
        /// Maps a viewport point into output image coordinates through the inverse viewport
        /// transform. Returns false when there is no inverse transform or no corrected image, and
        /// the callers then skip the zoom entirely.
        /// </summary>
        private bool TryComputeZoomInvariantPoint(Point viewportCoordinates, out Point invariantPoint)
        {
            var image = this.correctedImageProvider.CorrectedImage;
            var transform = viewportTransformationController.InverseTransform;
            if (transform == null || image == null)
            {
                invariantPoint = default(Point);
                return false;
            }
            invariantPoint = transform.Transform(viewportCoordinates);
            return true;
        }

        /// <summary>
        /// Toggles between exactly 100 percent and fit, but only when the clicked point lies in the
        /// image rectangle that starts at (0,0) and has the output size. When zooming to 100
        /// percent, the point of interest is set so the clicked image point stays under the cursor.
        /// </summary>
        private void OnMouseDoubleClick(Point mousePositionInViewport)
        {
            Point outputImagePoint;
            if (TryComputeZoomInvariantPoint(mousePositionInViewport, out outputImagePoint))
            {
                var image = correctedImageProvider.CorrectedImage;
                if (image != null)
                {
                    if (new Rect(image.OutputSize).Contains(outputImagePoint))
                    {
                        if (viewportTransformationController.Zoom.Equals(1))
                        {
                            OnZoomToFit();
                        }
                        else
                        {
                            zoomController.Zoom100Percent();

                            viewportTransformationController.PointOfInterest = ComputePointOfInterest(mousePositionInViewport, outputImagePoint, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The image point under the cursor is taken before zooming, and the point of interest is
        /// recomputed with the zoom after the change, so the zoom is anchored at the cursor.
        /// </summary>
        private void OnZoom(Point mousePositionInViewport, int delta)
        {
            Point outputImagePoint;
            if (TryComputeZoomInvariantPoint(mousePositionInViewport, out outputImagePoint))
            {
                zoomController.Zoom(delta);

                viewportTransformationController.PointOfInterest = ComputePointOfInterest(mousePositionInViewport, outputImagePoint, viewportTransformationController.Zoom);
            }
        }

        /// <summary>
        /// Resets the point of interest for the image size before fitting; does nothing when there
        /// is no corrected image.
        /// </summary>
        private void OnZoomToFit()
        {
            var img = correctedImageProvider.CorrectedImage;
            if (img != null)
            {
                this.viewportTransformationController.ResetPointOfInterest(img.OutputSize);
                zoomController.ZoomToFit();
            }
        }

        private void OnZoom100Percent()
        {
            zoomController.Zoom100Percent();
        }

        #region Events handling

        private void RegisterEvents()
        {
            zoomController.ZoomChanged += OnZoomChanged;
            correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
        }

        private void UnregisterEvents()
        {
            zoomController.ZoomChanged -= OnZoomChanged;
            correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
        }

        /// <summary>
        /// Moves the Initialized subscription from the old image to the new one. With a new image,
        /// the cursor refresh waits for its Initialized event; with none, the cursor is refreshed
        /// at once.
        /// </summary>
        private void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
        {
            UnregisterCorrectedImageEvents(e.OldValue);
            RegisterCorrectedImageEvents(e.NewValue);

            if (e.NewValue == null)
            {
                RaisePropertyChanged("Cursor");
            }
        }

        private void RegisterCorrectedImageEvents(ICorrectedImage image)
        {
            if (image != null)
            {
                image.Initialized += OnInitialized;
            }
        }

        private void UnregisterCorrectedImageEvents(ICorrectedImage image)
        {
            if (image != null)
            {
                image.Initialized -= OnInitialized;
            }
        }

        /// <summary>
        /// When the zoom tracks fitting, the point of interest is reset for the newly reported
        /// output size.
        /// </summary>
        private void OnInitialized(Size outputImageSize)
        {
            if (zoomController.TrackFit)
            {
                viewportTransformationController.ResetPointOfInterest(outputImageSize);
            }

            RaisePropertyChanged("Cursor");

        }

        private void OnZoomChanged()
        {
            RaisePropertyChanged("Cursor");
        }
        #endregion

        #region Help methods
        /// <summary>
        /// Solves for the point of interest that places outputImagePoint at the cursor. The
        /// cursor's offset from the viewport centre is divided by the zoom, rotated back by the
        /// negative viewport rotation, scaled by the screen factor and subtracted from the image
        /// point. For example, take an 800x600 viewport, the cursor at (500,300), zoom 2, no
        /// rotation, factor 1 and image point (1000,700). The offset (100,0) becomes (50,0), and
        /// the result is (950,700).
        /// </summary>
        private Point ComputePointOfInterest(Point mousePositionInViewport, Point outputImagePoint, double zoomFactor)
        {
            Size halfViewportSize = viewportTransformationController.ViewportSize.Scale(0.5);

            Point position = new Point(mousePositionInViewport.X - halfViewportSize.Width, mousePositionInViewport.Y - halfViewportSize.Height);
            position = position.Scale(1 / zoomFactor);

            var rotateTransform = new RotateTransform(
                rotationHelper.ConvertRotationToDegrees(viewportTransformationController.Rotation) * -1, 0, 0);

            position = rotateTransform.Transform(position);

            return (Point)(outputImagePoint - position.Scale(screenHelper.ScaleFactor));
        }
        #endregion
    }
}
