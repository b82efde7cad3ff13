/*
 * Applies a mouse-wheel delta to whichever ZoomManager is passed in each call.
 */
namespace PelveNex.UI.UI.ZoomManager
{
    public interface IZoomManagerWheelOperation
    {
        void SetWheelDelta(ZoomManager zoomManager, int wheelDelta);
    }
}
