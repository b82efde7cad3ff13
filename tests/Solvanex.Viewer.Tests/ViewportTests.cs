namespace Solvanex.Viewer.Tests
{
    using System;
    using System.Windows;
    using Solvanex.Viewer.Viewport;
    using Xunit;

    // The transformation and zoom controllers build WPF transforms (PresentationCore, absent under
    // Mono); the viewport controller they drive holds the zoom and pan arithmetic and loads.
    public class ViewportTests
    {
        [Fact]
        public void Fit_shrinks_a_large_image_to_the_tighter_side_and_leaves_a_small_one_at_100_percent()
        {
            var viewport = new ViewportController();
            var viewportSize = new Size(1000, 500);

            // Not fitting: the zoom in use is the stored one, 100 % at start.
            Assert.Equal(1.0, viewport.GetZoomValue(viewportSize, new Size(4000, 1000)));

            viewport.IsFit = true;
            Assert.True(viewport.CanFit(viewportSize, new Size(4000, 1000)));
            Assert.Equal(0.25, viewport.GetZoomValue(viewportSize, new Size(4000, 1000)));

            // An image inside the viewport is never enlarged by fitting.
            Assert.False(viewport.CanFit(viewportSize, new Size(800, 400)));
            Assert.Equal(1.0, viewport.GetZoomValue(viewportSize, new Size(800, 400)));
        }

        [Fact]
        public void Zoom_and_pan_are_held_within_bounds_and_a_pan_can_be_vetoed()
        {
            var viewport = new ViewportController();
            int scaleChanges = 0;
            viewport.ScaleChanged += e => scaleChanges++;

            viewport.Zoom = 100;
            Assert.Equal(16, viewport.Zoom);
            viewport.Zoom = 0;
            Assert.Equal(0.01, viewport.Zoom, 6);
            viewport.Zoom = 0.01;
            Assert.Equal(2, scaleChanges);

            // The point of interest lives in the unit square of the image.
            viewport.PointOfInterest = new Point(1.5, -0.2);
            Assert.Equal(new Point(1, 0), viewport.PointOfInterest);

            viewport.PointOfInterestChanging += e => e.IsCancelled = true;
            viewport.PointOfInterest = new Point(0.5, 0.5);
            Assert.Equal(new Point(1, 0), viewport.PointOfInterest);

            Assert.Throws<ArgumentOutOfRangeException>(() => new ViewportController(new Point(0.5, 0.5), 17));
        }
    }
}
