/*
 * Holds the default side length used for grid tiles.
 */
namespace Solvanex.Viewer.Interfaces.TileGrid
{
    public static class TileConstants
    {
        public const int DefaultTileSideSize = 256;
    }
}
