using System;
using System.Collections.ObjectModel;
using Solvanex.Preview.Interfaces;
using Solvanex.Viewer.Interfaces.TileGrid;

namespace Solvanex.Viewer.Layers.TileGridLayer
{
    /// <summary>
    /// Represents a collection of <see cref="ITile"/>.
    /// </summary>
    /// <seealso cref="System.Collections.ObjectModel.ObservableCollection{ITile}" />
    public class TilesCollection : ObservableCollection<ITile>, IDisposable
    {
        /// <summary>
        /// Occurs when disposed.
        /// </summary>
        public event Action Disposed;

        /// <summary>
        /// Gets or sets the kind of image currently displayed by the tiles.
        /// </summary>
        /// <value>
        /// The kind of image.
        /// </value>
        public ImageKind ImageKind { get; set; }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Clear runs first so handlers see a Reset, then Disposed lets listeners unsubscribe.
            Clear();

            Disposed?.Invoke();
            // Dropping the handlers means a second Dispose raises nothing more.
            Disposed = null;
        }
    }
}
