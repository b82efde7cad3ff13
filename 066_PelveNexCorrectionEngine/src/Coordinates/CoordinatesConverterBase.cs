namespace PelveNex.CorrectionEngine.Coordinates
{
    using System;
    using System.Windows;
    using PelveNex.CorrectionEngine.Interfaces.Engine;

    /// <summary>
    /// Base of the point and ellipse converters handed to the viewer: each wraps the engine's
    /// coordinates converter that a prepared target reports under the feedback key
    /// "CoordinateConverter". Coordinates are named by the image they belong to: the input
    /// (source) image or the output (corrected) image.
    /// </summary>
    public abstract class CoordinatesConverterBase
    {
        /// <summary>
        /// The same pair for every converter, so a projection context needs no instance to name them.
        /// </summary>
        public const string InputImageIdentifier = "InputImage";

        public const string OutputImageIdentifier = "OutputImage";

        protected CoordinatesConverterBase(object feedbackRef)
        {
            if (feedbackRef == null)
            {
                throw new ArgumentNullException("feedbackRef");
            }

            Converter = feedbackRef as ICoordinatesConverter;
            if (Converter == null)
            {
                throw new ArgumentException("Not a coordinates converter of the engine: " + feedbackRef.GetType().FullName, "feedbackRef");
            }
        }

        protected ICoordinatesConverter Converter { get; private set; }

        /// <summary>
        /// The pixel size of the image a reference names: the absolute point of normalized (1, 1).
        /// </summary>
        protected bool TryGetImageSize(string reference, out int width, out int height)
        {
            Point corner;
            if (Converter.TryConvertToAbsoluteCoordinates(reference, new Point(1, 1), out corner))
            {
                width = (int)Math.Round(corner.X);
                height = (int)Math.Round(corner.Y);
                return width > 0 && height > 0;
            }

            width = height = 0;
            return false;
        }
    }
}
