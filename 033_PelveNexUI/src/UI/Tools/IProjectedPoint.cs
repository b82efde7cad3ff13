using System;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A point that can be projected between source, input and output coordinates
    /// </summary>
    public interface IProjectedPoint
    {
        /// <summary>
        /// Occurs when the point changes
        /// </summary>
        event Action Changed;

        /// <summary>
        /// Sets the point using source coordinates
        /// </summary>
        /// <param name="sourcePoint">the new point</param>
        void SetFromSourceCoordinates(NormalizedPoint sourcePoint);

        /// <summary>
        /// Gets the normalized point in source coordinates
        /// </summary>
        /// <param name="clamped">A value indicating whether the returned point should be clamped</param>
        /// <returns>the normalized point</returns>
        NormalizedPoint GetInSourceCoordinates(bool clamped);

        /// <summary>
        /// Computes the point in display absolute coordinates
        /// </summary>
        /// <param name="context">the projection context</param>
        /// <param name="inputPoint">The input point</param>
        /// <param name="clamp">Whether the point should be clamped to image borders</param>
        /// <param name="outputPoint">The point in display absolute coordinates</param>
        /// <returns>Whether the conversion was possible</returns>
        bool TryComputeOutputAbsoluteCoordinates(IProjectionContext context, Point inputPoint, bool clamp, out Point outputPoint);

        /// <summary>
        /// Sets the point based on output absolute coordinates
        /// </summary>
        /// <param name="outputAbsoluteCoordinates">The output absolute coordinates</param>
        /// <param name="context">The projection context</param>
        /// <returns>Whether the update has been successful</returns>
        bool TrySetFromOutputAbsoluteCoordinates(Point outputAbsoluteCoordinates, IProjectionContext context);

        /// <summary>
        /// Sets the point based on input absolute coordinates
        /// </summary>
        /// <param name="inputAbsoluteCoordinates">The input absolute coordinates</param>
        /// <param name="context">The projection context</param>
        /// <returns>Whether the update has been successful</returns>
        bool TrySetFromInputAbsoluteCoordinates(Point inputAbsoluteCoordinates, IProjectionContext context);

        /// <summary>
        /// Gets the point in input absolute coordinates
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <param name="clamped">A value indicating whether a clamp must be performed</param>
        /// <param name="point">The point</param>
        /// <returns>Whether the retrieval is possible</returns>
        bool TryGetInInputAbsoluteCoordinates(IProjectionContext context, bool clamped, out Point point);

        /// <summary>
        /// Gets the point in output absolute coordinates
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <param name="clamped">A value indicating whether a clamp must be performed</param>
        /// <param name="point">The point</param>
        /// <returns>Whether the retrieval is possible</returns>
        bool TryGetInOutputAbsoluteCoordinates(IProjectionContext context, bool clamped, out Point point);

        /// <summary>
        /// Checks if the point is located in the image
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <returns>True if the point is located in the image</returns>
        bool IsInImage(IProjectionContext context);
    }
}
