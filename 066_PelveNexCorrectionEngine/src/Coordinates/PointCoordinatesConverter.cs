/*
 * Moves single points between the input and output images by handing each call unchanged to the
 * engine converter the base class takes from the feedback reference, so results and failures are
 * the engine converter's own.
 */
namespace PelveNex.CorrectionEngine.Coordinates
{
    using System.Windows;
    using PelveNex.CorrectionEngine.Interfaces.Coordinates;

    /// <summary>
    /// Points between the input and output images, through the engine's converter.
    /// </summary>
    public class PointCoordinatesConverter : CoordinatesConverterBase, IPointCoordinatesConverter
    {
        /// <summary>
        /// The base constructor throws unless the reference is an engine coordinates converter.
        /// </summary>
        public PointCoordinatesConverter(object feedbackRef)
            : base(feedbackRef)
        {
        }

        public bool TryProject(string inputCorrection, Point inputAbsoluteCoordinates, string outputCorrection, out Point outputAbsoluteCoordinates)
        {
            return Converter.TryProject(inputCorrection, inputAbsoluteCoordinates, outputCorrection, out outputAbsoluteCoordinates);
        }

        /// <summary>
        /// With ImageCoordinatesConverter on a 100 by 50 image, absolute (50, 25) normalizes to
        /// (0.5, 0.5).
        /// </summary>
        public bool TryConvertToNormalizedCoordinates(string referenceCorrection, Point absoluteCoordinates, out Point normalizedCoordinates)
        {
            return Converter.TryConvertToNormalizedCoordinates(referenceCorrection, absoluteCoordinates, out normalizedCoordinates);
        }

        public bool TryConvertToAbsoluteCoordinates(string referenceCorrection, Point normalizedCoordinates, out Point absoluteCoordinates)
        {
            return Converter.TryConvertToAbsoluteCoordinates(referenceCorrection, normalizedCoordinates, out absoluteCoordinates);
        }
    }
}
