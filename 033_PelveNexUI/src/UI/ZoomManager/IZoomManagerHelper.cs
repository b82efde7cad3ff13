/*
 * Helper contract exposing its attached ZoomManager and a method ending an operation.
 */
namespace PelveNex.UI.UI.ZoomManager
{
    public interface IZoomManagerHelper
    {
        ZoomManager AttachedManager { get; }
        void EndOperation();
    }
}
