namespace PelveNex.CorrectionEngine.Tests
{
    using System;
    using System.Windows;
    using PelveNex.CorrectionEngine.Coordinates;
    using PelveNex.CorrectionEngine.Ellipse;
    using PelveNex.CorrectionEngine.Interfaces.Coordinates;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;
    using Xunit;

    public class CoordinatesTests
    {
        [Fact]
        public void An_ellipse_read_through_the_engine_feedback_converter_projects_onto_the_image_pixels()
        {
            // The engine's converter as a target reports it under "CoordinateConverter", read the
            // way the settings read ICoordinatesCorrection.EllipseConverter.
            object engineConverter = new ImageCoordinatesConverter(new Size(4000, 2000));
            var typeConverter = new PelveNex.CorrectionEngine.Settings.Converters.EllipseCoordinatesConverter();
            Assert.True(typeConverter.CanConvertFrom(engineConverter.GetType()));
            var converter = (IEllipseCoordinatesConverter)typeConverter.ConvertFrom(engineConverter);

            var ellipse = new NormalizedEllipse(new Point(0.25, 0.5), 0.05, 0.025, Math.PI / 2);
            INormalizedEllipse projected;
            Assert.True(converter.TryProject(CoordinatesConverterBase.InputImageIdentifier, ellipse, CoordinatesConverterBase.OutputImageIdentifier, out projected));

            // Center by width and height, radii by the longest side (200 and 100 px); a quarter
            // turn clockwise puts radius A downwards and radius B to the left.
            Point center, pointA, pointB;
            projected.Denormalize(4000, 2000).GetPoints(out center, out pointA, out pointB);
            AssertClose(new Point(1000, 1000), center);
            AssertClose(new Point(1000, 1200), pointA);
            AssertClose(new Point(900, 1000), pointB);

            Assert.False(converter.TryProject("CroppedImage", ellipse, CoordinatesConverterBase.OutputImageIdentifier, out projected));
        }

        private static void AssertClose(Point expected, Point actual)
        {
            Assert.True((expected - actual).Length < 1e-9, "Expected " + expected + " but got " + actual);
        }
    }
}
