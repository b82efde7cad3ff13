/*
 * One grid tile: the rectangle it covers and the brush that paints it.
 */
using System.Windows;
using System.Windows.Media;

namespace Solvanex.Viewer.Interfaces.TileGrid
{
    public interface ITile
    {
        Rect Area { get; }

        Brush Brush { get; }
    }
}
