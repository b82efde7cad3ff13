namespace PelveNex.CorrectionEngine.Interfaces.Coordinates
{
    using System.Windows;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;

    /// <summary>
    /// Defines methods to convert an ellipse from a reference correction to another.
    /// A conversion between both corrections must exist to allow the usage of this converter.
    /// </summary>
    public interface IEllipseCoordinatesConverter
    {
        /// <summary>
        /// Get an output <see cref="IAbsoluteEllipse"/> correponding to the <paramref name="inputAbsoluteCoordinates"/> in the <paramref name="inputCorrection"/> image,
        /// in the <paramref name="outputCorrection"/> image.
        /// If no differences are found between the given corrections, the input <see cref="IAbsoluteEllipse"/> is cloned,
        /// identical to the <paramref name="inputAbsoluteCoordinates"/>.
        /// </summary>
        /// <param name="inputCorrection">The JSon validating the correction that was applied to the image from which the <paramref name="inputAbsoluteCoordinates"/> was created.</param>
        /// <param name="inputAbsoluteCoordinates">The <see cref="IAbsoluteEllipse"/> that we want to get the equivalent in the current image.
        /// It should be the ellipse corresponding to a location in the original image, where the correction was applied,
        /// before the correction was applied.</param>
        /// <param name="outputCorrection">The JSon validating the correction that should be applied to the input image.</param>
        /// <param name="outputAbsoluteCoordinates">[out] The created <see cref="IAbsoluteEllipse"/>: the corresponding of the
        /// <paramref name="inputAbsoluteCoordinates"/> but after the correction has been applied to the input image.</param>
        bool TryProject(
            string inputCorrection,
            IAbsoluteEllipse inputAbsoluteCoordinates,
            string outputCorrection,
            out IAbsoluteEllipse outputAbsoluteCoordinates);

        /// <summary>
        /// Get an output <see cref="INormalizedEllipse"/> correponding to the <paramref name="inputNormalizedCoordinates"/> in the <paramref name="inputCorrection"/> image,
        /// in the <paramref name="outputCorrection"/> image.
        /// If no differences are found between the given corrections, the input <see cref="INormalizedEllipse"/> is cloned,
        /// identical to the <paramref name="inputNormalizedCoordinates"/>.
        /// </summary>
        /// <param name="inputCorrection">The JSon validating the correction that was applied to the image from which the <paramref name="inputNormalizedCoordinates"/> was created.</param>
        /// <param name="inputNormalizedCoordinates">The <see cref="INormalizedEllipse"/> that we want to get the equivalent in the current image.
        /// It should be the ellipse corresponding to a location in the original image, where the correction was applied,
        /// before the correction was applied.</param>
        /// <param name="outputCorrection">The JSon validating the correction that should be applied to the input image.</param>
        /// <param name="outputNormalizedCoordinates">[out] The created <see cref="INormalizedEllipse"/>: the corresponding of the
        /// <paramref name="inputNormalizedCoordinates"/> but after the correction has been applied to the input image.</param>
        bool TryProject(
            string inputCorrection,
            INormalizedEllipse inputNormalizedCoordinates,
            string outputCorrection,
            out INormalizedEllipse outputNormalizedCoordinates);
    }

    /// <summary> 
    /// Defines methods to convert a point (coming from an input image, where a correction has been applied),
    /// to fit correctly on an image where another correction has been applied.
    /// A conversion between both corrections must exist to allow the usage of this converter.
    /// Currently only crop and ptgui corrections are supported.
    /// </summary>
    public interface IPointCoordinatesConverter
    {
        /// <summary>
        /// Gets a <see cref="System.Windows.Point"/> corresponding to an output image, using a converter
        /// from the <paramref name="inputCorrection"/> to reach the absolute coordinates of the point in
        /// the full image. Then use another converter from the <paramref name="outputCorrection"/> to
        /// retrieve the point location in this new image.
        /// </summary>
        /// <param name="inputCorrection">The JSon validating the correction that was applied to the image
        /// from which the <paramref name="inputAbsoluteCoordinates"/> was created.</param>
        /// <param name="inputAbsoluteCoordinates">The point that we want to get the equivalent in the
        /// current image. It should be the point corresponding to a user click on a y-m image.</param>
        /// <param name="outputCorrection">The JSon validating the correction that should be applied
        /// to the image where we want to project the point. We want to display the point on this image.</param>
        /// <param name="outputAbsoluteCoordinates">[out] The created <see cref="System.Windows.Point"/>:
        /// the corresponding of the <paramref name="inputAbsoluteCoordinates"/> but after the correction
        /// has been applied to the input image.</param>
        /// <returns>True if we successfully got the two corrections and got point from one to the other.
        /// False if any problem arises, or if no correction is found.</returns>
        bool TryProject(
            string inputCorrection,
            Point inputAbsoluteCoordinates,
            string outputCorrection,
            out Point outputAbsoluteCoordinates);

        /// <summary>
        /// Converts between absolute pixels and [0, 1] coordinates of the image produced by the
        /// reference correction. For example x = 500 in a 1000 px wide image becomes 0.5.
        /// </summary>
        bool TryConvertToNormalizedCoordinates(string referenceCorrection, Point absoluteCoordinates, out Point normalizedCoordinates);

        /// <summary>
        /// The inverse of TryConvertToNormalizedCoordinates for the same reference correction, so a
        /// round trip returns the original point.
        /// </summary>
        bool TryConvertToAbsoluteCoordinates(string referenceCorrection, Point normalizedCoordinates, out Point absoluteCoordinates);
    }
}
