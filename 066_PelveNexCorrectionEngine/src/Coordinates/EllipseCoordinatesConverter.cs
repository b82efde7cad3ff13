namespace PelveNex.CorrectionEngine.Coordinates
{
    using System;
    using System.Windows;
    using PelveNex.CorrectionEngine.Ellipse;
    using PelveNex.CorrectionEngine.Interfaces.Coordinates;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;

    /// <summary>
    /// Ellipses between the input and output images: the center and the ends of both radii are
    /// projected as points and the ellipse is rebuilt on them, so a shift, scale or rotation of the
    /// image moves, resizes and turns the ellipse alike.
    /// </summary>
    public class EllipseCoordinatesConverter : CoordinatesConverterBase, IEllipseCoordinatesConverter
    {
        public EllipseCoordinatesConverter(object feedbackRef)
            : base(feedbackRef)
        {
        }

        public bool TryProject(string inputCorrection, IAbsoluteEllipse inputAbsoluteCoordinates, string outputCorrection, out IAbsoluteEllipse outputAbsoluteCoordinates)
        {
            outputAbsoluteCoordinates = null;
            if (inputAbsoluteCoordinates == null)
            {
                return false;
            }

            Point center, pointA, pointB, outputCenter, outputPointA, outputPointB;
            inputAbsoluteCoordinates.GetPoints(out center, out pointA, out pointB);
            if (!Converter.TryProject(inputCorrection, center, outputCorrection, out outputCenter)
                || !Converter.TryProject(inputCorrection, pointA, outputCorrection, out outputPointA)
                || !Converter.TryProject(inputCorrection, pointB, outputCorrection, out outputPointB))
            {
                return false;
            }

            Vector axisA = outputPointA - outputCenter;
            outputAbsoluteCoordinates = new AbsoluteEllipse(outputCenter, axisA.Length, (outputPointB - outputCenter).Length, Math.Atan2(axisA.Y, axisA.X));
            return true;
        }

        /// <summary>
        /// Through absolute coordinates: denormalized with the input image size, projected, then
        /// normalized with the output image size.
        /// </summary>
        public bool TryProject(string inputCorrection, INormalizedEllipse inputNormalizedCoordinates, string outputCorrection, out INormalizedEllipse outputNormalizedCoordinates)
        {
            outputNormalizedCoordinates = null;
            int inputWidth, inputHeight, outputWidth, outputHeight;
            IAbsoluteEllipse outputAbsolute;
            if (inputNormalizedCoordinates == null
                || !TryGetImageSize(inputCorrection, out inputWidth, out inputHeight)
                || !TryGetImageSize(outputCorrection, out outputWidth, out outputHeight)
                || !TryProject(inputCorrection, inputNormalizedCoordinates.Denormalize(inputWidth, inputHeight), outputCorrection, out outputAbsolute))
            {
                return false;
            }

            outputNormalizedCoordinates = outputAbsolute.Normalize(outputWidth, outputHeight);
            return true;
        }
    }
}
