/*
 * Takes System.Drawing integer points as the initial and current cursor positions.
 */
using System.Drawing;

namespace PelveNex.UI.UI.ZoomManager
{
    public interface IZoomManagerCursorOperation
    {
        void SetCursorPosition(Point newPosition);
        void SetInitialPosition(Point initialPosition);
    }
}
