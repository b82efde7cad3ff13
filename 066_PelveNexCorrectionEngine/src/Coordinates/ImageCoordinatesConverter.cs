namespace PelveNex.CorrectionEngine.Coordinates
{
    using System;
    using System.Windows;
    using PelveNex.CorrectionEngine.Interfaces.Engine;

    /// <summary>
    /// The engine's coordinates converter of a target on the stand-in engine, which renders the
    /// source pixels unchanged: the output image has the input image's geometry, so a point
    /// projects onto itself; normalized coordinates are fractions of the image size. An unknown
    /// image identifier fails.
    /// </summary>
    public sealed class ImageCoordinatesConverter : ICoordinatesConverter
    {
        private readonly Size imageSize;

        public ImageCoordinatesConverter(Size imageSize)
        {
            if (imageSize.IsEmpty || imageSize.Width <= 0 || imageSize.Height <= 0)
            {
                throw new ArgumentOutOfRangeException("imageSize", "The image size must be positive");
            }

            this.imageSize = imageSize;
        }

        public bool TryProject(string inputCorrection, Point inputAbsoluteCoordinates, string outputCorrection, out Point outputAbsoluteCoordinates)
        {
            outputAbsoluteCoordinates = inputAbsoluteCoordinates;
            return IsKnown(inputCorrection) && IsKnown(outputCorrection);
        }

        public bool TryConvertToNormalizedCoordinates(string referenceCorrection, Point absoluteCoordinates, out Point normalizedCoordinates)
        {
            normalizedCoordinates = new Point(absoluteCoordinates.X / imageSize.Width, absoluteCoordinates.Y / imageSize.Height);
            return IsKnown(referenceCorrection);
        }

        public bool TryConvertToAbsoluteCoordinates(string referenceCorrection, Point normalizedCoordinates, out Point absoluteCoordinates)
        {
            absoluteCoordinates = new Point(normalizedCoordinates.X * imageSize.Width, normalizedCoordinates.Y * imageSize.Height);
            return IsKnown(referenceCorrection);
        }

        private static bool IsKnown(string identifier)
        {
            return identifier == CoordinatesConverterBase.InputImageIdentifier || identifier == CoordinatesConverterBase.OutputImageIdentifier;
        }
    }
}
