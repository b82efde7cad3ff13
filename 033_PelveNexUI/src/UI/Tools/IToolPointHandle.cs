using System.Windows;

using LandeZa.OpticsPro.Interfaces;

using PelveNex.UI.UI.Viewing.Display;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A handle tied to one image point, exposing the same conversions as IToolPoint, although it
    /// does not derive from it.
    /// </summary>
    public interface IToolPointHandle : IToolHandle
    {
        bool IsInImage(IProjectionContext context);

        /// <summary>
        /// The point in source (normalized input image) coordinates, clamped to the image if asked.
        /// </summary>
        NormalizedPoint GetInSourceCoordinates(bool clamped);
        bool TryGetScreenCoordinatesClampedToImage(DisplayArea displayArea, IProjectionContext context, out Point point);
        bool TryGetScreenCoordinates(DisplayArea displayArea, IProjectionContext context, out Point point);
        /// <summary>
        /// Only computes newPoint; TrySetFromScreenCoordinates is the call that moves the handle.
        /// </summary>
        bool TryComputeScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, bool clamp, out Point newPoint);
        /// <summary>Computes new screen coordinates and tries to move if necessarily</summary>
        bool TrySetFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, bool clamp);
    }
}
