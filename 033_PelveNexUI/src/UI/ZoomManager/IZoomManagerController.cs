/*
 * Exposes the ZoomManager in current use to whoever holds the controller.
 */
namespace PelveNex.UI.UI.ZoomManager
{
    public interface IZoomManagerController
    {
        ZoomManager CurrentZoomManager { get; }
    }
}
