using System.Windows;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;
using PelveNex.UI.UI.ZoomManager;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// The preview frame's pan and zoom: its handler applies each request (default, viewport and
    /// zoom tools, wheel, navigation palette, zoom controls) to the frame's zoom manager, sized as
    /// the frame sizes it (the arranged area, the shown preview). The frame itself, a WPF
    /// UserControl around a WindowsFormsHost, doesn't load under Mono.
    /// </summary>
    public class ViewerZoomTests
    {
        [Fact]
        public void ZoomAndViewportRequestsMoveTheFrameZoomManager()
        {
            var zoomManager = new ZoomManager();
            // Nothing moves before the frame has sized the manager.
            Assert.False(Request(ZoomViewportUse.Zoom, new Point(), ZoomViewportRoutedEventArgs.FitDummy).ApplyTo(zoomManager));
            zoomManager.SetViewportSize(new Size(800, 600));
            zoomManager.SetImageSize(new Size(4000, 3000), 0);

            Assert.True(Request(ZoomViewportUse.Zoom, new Point(), ZoomViewportRoutedEventArgs.FitDummy).ApplyTo(zoomManager));
            Assert.Equal(0.2, zoomManager.Zoom, 6);
            Assert.True(Request(ZoomViewportUse.Zoom, new Point(), 1).ApplyTo(zoomManager));
            Assert.Equal(1, zoomManager.Zoom, 6);

            // A pan moves the point of interest and keeps the zoom; the wheel sets both.
            Assert.True(Request(ZoomViewportUse.Viewport, new Point(1000, 500), 0).ApplyTo(zoomManager));
            Assert.Equal(new Point(1000, 500), zoomManager.PointOfInterest);
            Assert.Equal(1, zoomManager.Zoom, 6);
            Assert.True(Request(ZoomViewportUse.ZoomAndViewport, new Point(3000, 2000), 2).ApplyTo(zoomManager));
            Assert.Equal(2, zoomManager.Zoom, 6);
            Assert.Equal(3000, zoomManager.PointOfInterest.X, 3);
            Assert.Equal(2000, zoomManager.PointOfInterest.Y, 3);
        }

        private static ZoomViewportRoutedEventArgs Request(ZoomViewportUse use, Point point, double zoom)
        {
            return new ZoomViewportRoutedEventArgs(use, null, point, zoom, false);
        }
    }
}
