using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using System;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Maps points and ellipses between named coordinate systems of one image pipeline. Each Try
    /// method returns false instead of throwing when an id is not supported; check the result
    /// before using the out value. Conversions assume the reference size, so a normalized (0.5,
    /// 0.5) on a 4000 by 3000 image maps to the absolute point (2000, 1500) when the usual scaling
    /// applies. Subscribe to Changed and drop any cached projections when it fires, since earlier
    /// results may no longer match.
    /// </summary>
    public interface IProjectionContext
    {
        /// <summary>
        /// Raised when coordinates projection mapping changes.
        /// </summary>
        event Action Changed;

        /// <summary>
        /// Size of the input image, in absolute coordinates
        /// </summary>
        Size InputImageSize { get; }

        /// <summary>
        /// Identifier of the input image.
        /// </summary>
        string InputImageId { get; }

        /// <summary>
        /// Identifier of the output image.
        /// </summary>
        string OutputImageId { get; }

        /// <summary>
        /// Identifier of the context that provides the projection.
        /// </summary>
        int ContextId { get; }

        /// <summary>
        /// Projects the given <paramref name="inputEllipse"/> from its coordinate system to the ;paramref name="outputId"/> coordinate system.
        /// </summary>
        /// <param name="inputId">Identifier of the input coordinate system.</param>
        /// <param name="inputEllipse">An ellipse expressed in the input coordinate system.</param>
        /// <param name="outputId">Identifier of the output coordinate system.</param>
        /// <param name="outputEllipse">The computed ellipse in the output coordinate system.</param>
        /// <returns><c>true</c> if the input and the output coordinate systems are supported, <c>false</c> otherwise.</returns>
        bool TryProject(string inputId, INormalizedEllipse inputEllipse, string outputId, out INormalizedEllipse outputEllipse);

        /// <summary>
        /// Projects the given <paramref name="inputPoint"/> from its coordinate system to the ;paramref name="outputId"/> coordinate system.
        /// </summary>.
        /// <param name="inputId">Identifier of the input coordinate system.</param>
        /// <param name="inputPoint">The point expressed in the input coordinate system.</param>
        /// <param name="outputId">Identifier of the output coordinate system.</param>
        /// <param name="outputPoint">The computed point in the output coordinate system.</param>
        /// <returns><c>true</c> if the input and the output coordinate systems are supported, <c>false</c> otherwise.</returns>
        bool TryProject(string inputId, Point inputPoint, string outputId, out Point outputPoint);

        /// <summary>
        /// Converts the given normalized coordinates into absolute coordinates.
        /// </summary>
        /// <param name="referenceId">Identifier of the reference(unnormalized) coordinate system.</param>
        /// <param name="normalizedCoordinates">The normalized coordinates.</param>
        /// <param name="absoluteCoordinates">Converted absolute coordinates.</param>
        /// <returns><c>true</c> if the reference(unnormalized) coordinate systems is supported, <c>false</c> otherwise.</returns>
        bool TryConvertToAbsoluteCoordinates(string referenceId, Point normalizedCoordinates, out Point absoluteCoordinates);

        /// <summary>
        /// Converts the given absolute coordinates into normalized coordinates.
        /// </summary>
        /// <param name="referenceId">Identifier of the reference(unnormalized) coordinate system.</param>
        /// <param name="absoluteCoordinates">The absolute coordinates.</param>
        /// <param name="normalizedCoordinates">Converted normalized coordinates.</param>
        /// <returns><c>true</c> if the reference(unnormalized) coordinate systems is supported, <c>false</c> otherwise.</returns>
        bool TryConvertToNormalizedCoordinates(string referenceId, Point absoluteCoordinates, out Point normalizedCoordinates);
    }
}
