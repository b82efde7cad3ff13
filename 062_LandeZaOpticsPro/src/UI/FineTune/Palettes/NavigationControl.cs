/*
 * Shows a thumbnail of the current image with a rectangle marking the area visible in the main
 * viewer, and lets the user drag that rectangle or click the thumbnail to pan. The thumbnail is
 * fetched from the frame's viewer context on the dispatcher. Its change events all lead to
 * UpdateViewPort, as do zoom-manager and tool changes hooked when the DataContext is set.
 * UpdateViewPort recomputes the rectangle's visibility, rotation and bounds in thumbnail
 * coordinates. Mouse handlers turn positions back into image coordinates and raise viewport-change
 * routed events, and the final drop is flagged differently from moves made during a drag.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using LandeZa.OpticsPro.Caching;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Thumbnail;

using PelveNex.DataBinding.Extensions;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.UI;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.ZoomManager;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    public partial class NavigationControl : INotifyPropertyChanged
    {
        private readonly IDispatcherHelper dispatcherHelper;
        private bool isCapturing;
        private IThumbnail thumbnail;
        private ZoomManager zoomManager;
        /// <summary>
        /// Distance from the press point to the point of interest as drawn on the thumbnail, kept
        /// during a drag so the rectangle does not jump under the cursor.
        /// </summary>
        private Point poiOffset;
        private Rect viewPort;
        private Visibility viewportVisibility;
        private IDopItem dopItem;
        /// <summary>
        /// Set once a refresh has been requested for the current thumbnail, and cleared whenever a
        /// new thumbnail is fetched.
        /// </summary>
        private bool hasAlreadyRequestedAThumbnailRefresh;

        public NavigationControl()
        {
            InitializeComponent();
            ViewportVisibility = Visibility.Hidden;
            dispatcherHelper = DispatcherHelper.Instance;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ImageSource ThumbnailBitmap
        {
            get
            {
                if (thumbnail == null) { return null; }
                var bitmapSource = thumbnail.ThumbnailBitmap;
                var status = thumbnail.Status;
                // Requests a refresh on the first read after each fetch, and again on any read
                // while there is no bitmap and the status is NotLoaded or Loading. A binding read
                // of this property therefore starts the loading.
                if (!hasAlreadyRequestedAThumbnailRefresh ||
                    (bitmapSource == null &&
                     (status == ThumbnailStatus.NotLoaded ||
                      status == ThumbnailStatus.Loading ||
                      status == ThumbnailStatus.Loading)))
                {
                    hasAlreadyRequestedAThumbnailRefresh = true;
                    thumbnail.RequestThumbnailRefresh();
                }
                return bitmapSource;
            }
        }

        public double ThumbnailRotation
        {
            // Zero when either the thumbnail or the item is missing; otherwise the display
            // rotation computed for that pair, converted to degrees.
            get { return thumbnail == null || dopItem == null ? 0 : RotationHelper.Instance.ConvertRotationToDegrees(RotationHelper.Instance.ComputeDisplayRotation(dopItem, thumbnail)); }
        }

        public Rect ViewPort
        {
            get { return viewPort; }
            private set
            {
                viewPort = value;
                RaisePropertyChanged(x => x.ViewPort);
            }
        }

        public Visibility ViewportVisibility
        {
            get { return viewportVisibility; }
            private set
            {
                viewportVisibility = value;
                RaisePropertyChanged(x => x.ViewportVisibility);
            }
        }

        public void Clear()
        {
            // The null item only clears the stored item; UpdateThumbnail still fetches a thumbnail
            // from the viewer context.
            SetThumbnail(null);
        }

        public void SetThumbnail(IDopItem item)
        {
            dopItem = item;
            UpdateThumbnail();
        }

        public void UpdateThumbnail()
        {
            // The previous thumbnail is detached and disposed at once, but the field is only
            // replaced later, inside the dispatched callback.
            if (thumbnail != null)
            {
                thumbnail.BitmapChanged -= ThumbnailChanged;
                thumbnail.BitmapStatusChanged -= ThumbnailChanged;
                thumbnail.Dispose();
            }

            // Runs asynchronously; if the DataContext is not a FineTuneFrame, the exception is
            // thrown on the dispatcher, not to the caller.
            dispatcherHelper.DispatchAsync(() =>
            {
                var frame = DataContext as FineTuneFrame;
                if (frame == null)
                { throw new InvalidOperationException("NavigationControl should have fineTuneFrame as datacontext"); }
                thumbnail = frame.ViewerContext.GetThumbnail();
                hasAlreadyRequestedAThumbnailRefresh = false;
                if (thumbnail != null)
                {
                    thumbnail.BitmapChanged += ThumbnailChanged;
                    thumbnail.BitmapStatusChanged += ThumbnailChanged;
                }
                SetThumbnailInfosAsync();
            });
        }

        private void ThumbnailChanged(IThumbnail newThumbnail)
        {
            // Bitmap changes and status changes both schedule the same render-priority refresh.
            SetThumbnailInfosAsync();
        }

        private void SetThumbnailInfos()
        {
            RaisePropertyChanged(p => p.ThumbnailBitmap);
            UpdateViewPort();
        }

        private void SetThumbnailInfosAsync()
        {
            // The SetThumbnailInfos must be called ***after*** everything has rendered, for the sake of new thumbnail sizes (otherwise not waiting
            // for everything to be layouted/rendered will mean bad scalings)
            dispatcherHelper.DispatchAsync(SetThumbnailInfos, DispatcherPriority.Render);
        }

        private void UpdateRotation()
        {
            // The synchronous layout pass runs after the rotation notification, so the RenderSize
            // that UpdateViewPort reads next already reflects the rotated thumbnail.
            RaisePropertyChanged(p => p.ThumbnailRotation);
            dispatcherHelper.DispatchSync(UpdateLayout);
        }

        private bool GetViewportVisibility()
        {
            // Reading ThumbnailBitmap here may also request a refresh.
            var visibility = ThumbnailBitmap != null;

            var thumbnailInput = thumbnail as DopInputItemThumbnail;
            // Input-item thumbnails show the rectangle only when they are of the Corrected type;
            // other thumbnail kinds need only a bitmap.
            if (thumbnailInput != null && thumbnailInput.ThumbnailType != CachedThumbnail.ThumbnailType.Corrected)
            {
                visibility = false;
            }

            return visibility;
        }

        private void UpdateViewPort()
        {
            ViewportVisibility = GetViewportVisibility()
                ? Visibility.Visible
                : Visibility.Hidden;

            UpdateRotation();

            // While the rectangle is hidden, ViewPort keeps its last value.
            if (ViewportVisibility == Visibility.Visible)
            {
                // Maps the zoom manager's point of interest, zoom and orientation onto the
                // thumbnail's rendered size.
                ViewPort = ZoomManagerUtils.ComputeViewportRect(zoomManager.ImageSize, zoomManager.ViewportSize, ThumbnailContainer.RenderSize, zoomManager.PointOfInterest, zoomManager.Zoom, zoomManager.Orientation, true);
            }
        }

        private void MouseDrop(Point point)
        {
            MouseSupport.Cursor = null;
            // The flag stops a second drop from being sent when both the button-up and the capture
            // loss reach here.
            if (isCapturing)
            {
                isCapturing = false;
                MoveViewport(point, true);
            }
        }

        private void MoveViewport(Point mousePoint, bool drop)
        {
            // Subtracting the grab offset turns the mouse position into the place where the
            // rectangle's center should go, in thumbnail pixels.
            var thumbPoint = new Point(mousePoint.X - poiOffset.X, mousePoint.Y - poiOffset.Y);

            // Center is outside of thumbnail bitmap, refit fully to the border
            var halfWidthViewPort = ViewPort.Width / 2;
            if (thumbPoint.X - halfWidthViewPort < 0)
            {
                thumbPoint.X = halfWidthViewPort;
            }

            // Example: with a container 200 wide, a viewport 60 wide and a center at 190, 190 + 30
            // > 200, so the center becomes 170. When the rectangle is wider than the container,
            // this right-edge clamp runs last and wins.
            if (thumbPoint.X + halfWidthViewPort > ThumbnailContainer.RenderSize.Width)
            {
                thumbPoint.X = ThumbnailContainer.RenderSize.Width - halfWidthViewPort;
            }

            var halfHeightViewPort = ViewPort.Height / 2;
            if (thumbPoint.Y - halfHeightViewPort < 0)
            {
                thumbPoint.Y = halfHeightViewPort;
            }

            if (thumbPoint.Y + halfHeightViewPort > ThumbnailContainer.RenderSize.Height)
            {
                thumbPoint.Y = ThumbnailContainer.RenderSize.Height - halfHeightViewPort;
            }

            // Scales thumbnail pixels to image pixels; for example, x = 170 on a 200-wide
            // thumbnail of a 4000-wide image gives 3400.
            var finalPoint = new Point(thumbPoint.X * zoomManager.ImageSize.Width / ThumbnailContainer.RenderSize.Width,
                                  thumbPoint.Y * zoomManager.ImageSize.Height / ThumbnailContainer.RenderSize.Height);

            // No area and a zoom of 0 are passed; the last argument is true for moves during a
            // drag and false for the drop.
            var args = new Modes_n_Tools.StdTools.ZoomViewportRoutedEventArgs(Modes_n_Tools.StdTools.ZoomViewportUse.Viewport, null, finalPoint, 0, true, Modes_n_Tools.StdTools.DefaultTool.DefaultTool.ChangeViewportEvent, !drop);

            // Raised on the FineTuneFrame when there is one; otherwise it starts from this control
            // and bubbles up.
            var fineTuneFrame = DataContext as FineTuneFrame;
            if (fineTuneFrame != null)
            {
                fineTuneFrame.RaiseEvent(args);
            }
            else
            {
                RaiseEvent(args);
            }
        }

        private void OnRectViewportMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MouseSupport.CaptureMouse();
            MouseSupport.Cursor = ViewportRectangle.Cursor;
            isCapturing = true;

            var mousePoint = e.GetPosition(MouseSupport);
            // Converts the point of interest from image to thumbnail coordinates; for example,
            // 3400 of a 4000-wide image on a 200-wide thumbnail gives 170. The offset from this
            // point to the press point is what MoveViewport later subtracts.
            var currentThumbPointOfInterest = new Point(zoomManager.PointOfInterest.X / zoomManager.ImageSize.Width * ThumbnailContainer.RenderSize.Width,
                                                        zoomManager.PointOfInterest.Y / zoomManager.ImageSize.Height * ThumbnailContainer.RenderSize.Height);
            poiOffset = new Point(mousePoint.X - currentThumbPointOfInterest.X, mousePoint.Y - currentThumbPointOfInterest.Y);
        }

        private void OnRectViewportMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MouseSupport.ReleaseMouseCapture();

            // The drop position is taken relative to the thumbnail container, the same space that
            // MoveViewport clamps against.
            var point = e.GetPosition(ThumbnailContainer);
            MouseDrop(point);
        }

        private void OnRectViewportMouseMove(object sender, MouseEventArgs e)
        {
            if (isCapturing)
            {
                var point = e.GetPosition(ThumbnailContainer);
                MoveViewport(point, false);
            }
        }

        private void OnViewportRectLostMouseCapture(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(MouseSupport);
            MouseDrop(point);
        }

        private void RaisePropertyChanged(Expression<Func<NavigationControl, object>> property)
        {
            string propertyName = PropertyChangedExtension.GetPropertyNameFromExpression(property);
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void ThumbnailContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the mouse-capture overlay the same size as the rendered thumbnail, so
            // positions taken on either one match.
            MouseSupport.Width = ThumbnailContainer.RenderSize.Width;
            MouseSupport.Height = ThumbnailContainer.RenderSize.Height;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var frame = DataContext as GpuFrameBase;
            if (frame != null)
            {
                zoomManager = frame.ZoomManager;

                // Orientation changes only refresh the rotation, while zoom and tool changes
                // recompute the whole viewport.
                zoomManager.OrientationChanged += orientation => UpdateRotation();
                zoomManager.Changed += manager => UpdateViewPort();
                frame.ViewerContainer.Control.ToolChanged += sender2 => UpdateViewPort();
            }
        }

        private void OnThumbnailContainerMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks are ignored while the rectangle is hidden.
            if (!GetViewportVisibility()) { return; }

            var point = e.GetPosition(ThumbnailContainer);
            // With a zero offset the rectangle is centered on the click. The drag setup then runs
            // as if the rectangle itself had been pressed.
            poiOffset = new Point(0, 0);
            MoveViewport(point, false);
            OnRectViewportMouseLeftButtonDown(sender, e);
        }
    }
}
