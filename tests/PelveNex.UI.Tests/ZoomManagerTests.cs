using System.Windows;
using Xunit;

namespace PelveNex.UI.Tests
{
    public class ZoomManagerTests
    {
        [Fact]
        public void ImagePointMapsToTheScreenAndBack()
        {
            var zoomManager = new PelveNex.UI.UI.ZoomManager.ZoomManager();
            zoomManager.SetViewportSize(new Size(800, 600));
            zoomManager.SetImageSize(new Size(2000, 1000), 0);
            Assert.True(zoomManager.ViewAt(new Point(500, 500), 2, true));

            // 10 pixels right of the point of interest at zoom 2 lands 20 pixels right of the
            // viewport centre.
            var screen = new Point();
            Assert.True(zoomManager.ImageToScreen(new Point(510, 500), ref screen));
            Assert.Equal(420, screen.X, 3);
            Assert.Equal(300, screen.Y, 3);

            var image = new Point();
            Assert.True(zoomManager.ScreenToImage(screen, ref image));
            Assert.Equal(510, image.X, 3);
            Assert.Equal(500, image.Y, 3);
        }

        [Fact]
        public void ProcessingScaleFollowsTheZoom()
        {
            // The engine scale that previews at this zoom: 1 / (0.1 + 0.26), truncated.
            Assert.Equal(2u, new PelveNex.UI.UI.ZoomManager.ZoomManager(0.01, 16, 0.1).ComputeProcessingScale());
        }

        [Fact]
        public void ZoomingOutAtAFitBelowEveryStepKeepsTheZoom()
        {
            // A large image fits at 0.005, below the smallest fixed step, so there is nothing lower.
            Assert.Equal(0.005, PelveNex.UI.UI.ZoomManager.ZoomManagerUtils.MatchNextZoomValue(0.005, -1, 0.005));
        }
    }
}
