using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.UI.Viewing.Display;
using System.Windows;

namespace PelveNex.UI.Interfaces
{
    /// <summary>
    /// Draws the crop overlay
    /// </summary>
    [ExportModuleType]
    public interface ICropOverlayHelper : ISharedModule, IModuleBase, IExtension
    {
        /// <summary>
        /// Draws the overlay
        /// </summary>
        /// <param name="area">The display area</param>
        /// <param name="gpuConnection">The GPU connection</param>
        /// <returns>Whether the overlay has been drawn</returns>
        bool TryDrawOverlay(DisplayArea area, object gpuConnection);

        /// <summary>
        /// Draws the overlay for a crop rectangle
        /// </summary>
        /// <param name="area">The display area</param>
        /// <param name="gpuConnection">The GPU connection</param>
        /// <param name="cropRect">The crop rectangle</param>
        /// <returns>Whether the overlay has been drawn</returns>
        bool TryDrawOverlay(DisplayArea area, object gpuConnection, Rect cropRect);
    }
}
