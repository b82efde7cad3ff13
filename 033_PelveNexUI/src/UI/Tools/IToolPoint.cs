using System.Windows;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.UI.UI.Viewing.Display;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A point in image space that converts to and from screen coordinates.
    /// </summary>
    public interface IToolPoint
    {
        /// <summary>
        /// Computes the screen position for inputPoint without storing it; the result is valid only
        /// when true is returned.
        /// </summary>
        bool TryComputeScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point inputPoint, bool clamp, out Point outputPoint);
        /// <summary>Computes new screen coordinates and tries to move if necessarily</summary>
        bool TrySetFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point screenCoordinates, bool clamp);
        /// <summary>
        /// Unlike the unclamped variant, the returned point is kept inside the image bounds.
        /// </summary>
        bool TryGetScreenCoordinatesClampedToImage(DisplayArea displayArea, IProjectionContext context, out Point screenCoordinates);
        bool TryGetScreenCoordinates(DisplayArea displayArea, IProjectionContext context, out Point screenCoordinates);
        bool IsInImage(IProjectionContext context);

        /// <summary>
        /// The point in source (normalized input image) coordinates, clamped to the image if asked.
        /// </summary>
        NormalizedPoint GetInSourceCoordinates(bool clamped);
    }
}
