/*
 * Supplies the tiles of the image named by ImageId, along with a valid area; TilesChanging carries
 * no data, while TilesChanged carries the old and new ImageKind.
 */
using System;
using System.Collections.Generic;
using Solvanex.Preview.Interfaces;
using Solvanex.Viewer.Interfaces.Helpers;

namespace Solvanex.Viewer.Interfaces.TileGrid
{
    public interface ITileProvider
    {
        event ValueChangedHandler TilesChanging;

        event ValueChangedHandler<ImageKind> TilesChanged;

        Guid ImageId { get; }

        IEnumerable<ITile> Tiles { get; }

        System.Windows.Rect ValidArea { get; }
    }
}
