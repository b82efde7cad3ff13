/*
 * Attached behavior that mirrors a TilesCollection onto a Canvas. When the Tiles property is set,
 * the canvas is filled with one TileHost per tile. The canvas then follows the collection's change
 * events until the collection raises Disposed. At that point both handlers are detached and the
 * canvas is emptied.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Solvanex.Viewer.Interfaces.TileGrid;

namespace Solvanex.Viewer.Layers.TileGridLayer
{
    [ExcludeFromCodeCoverage]
    internal static class TileCanvasBehavior
    {
        public static readonly DependencyProperty TilesProperty = DependencyProperty.RegisterAttached(
            "Tiles", typeof(TilesCollection), typeof(TileCanvasBehavior),
            new FrameworkPropertyMetadata(null, OnTilesChanged));

        public static void SetTiles(DependencyObject d, string value)
        {
            d.SetValue(TilesProperty, value);
        }

        private static void OnTilesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Canvas canvas))
                return;

            // A null value, or any value that is not a TilesCollection, empties the canvas and
            // subscribes to nothing.
            if (!(e.NewValue is TilesCollection tiles))
            {
                canvas.Children.Clear();
                return;
            }

            // Only the first assignment of a collection is supported. Replacing an existing
            // collection throws, because the handlers on the old one are never removed here.
            if (e.OldValue != null)
                throw new NotImplementedException(
                    "Changing the Tiles collection is not yet implemented," +
                    " if needed, you should handle event unregistering in TileCanvasBehavior");

            // Add and Remove mirror individual tiles, and Reset (raised by Clear) empties the
            // canvas. Replace and Move leave the canvas unchanged.
            NotifyCollectionChangedEventHandler collectionChangedHandler = (sender, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        AddTiles(args.NewItems.OfType<ITile>(), canvas);
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        RemoveTiles(args.OldItems.OfType<ITile>(), canvas);
                        break;

                    case NotifyCollectionChangedAction.Replace:
                    case NotifyCollectionChangedAction.Move:
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        canvas.Children.Clear();
                        break;
                }
            };

            // Declared before it is assigned so the lambda can refer to itself when it
            // unsubscribes from Disposed.
            Action disposedHandler = null;
            disposedHandler = () =>
            {
                tiles.Disposed -= disposedHandler;
                tiles.CollectionChanged -= collectionChangedHandler;
                canvas.Children.Clear();
            };

            tiles.CollectionChanged += collectionChangedHandler;
            tiles.Disposed += disposedHandler;

            // Clearing first means tiles already in the collection appear once, replacing whatever
            // the canvas held.
            canvas.Children.Clear();
            AddTiles(tiles, canvas);
        }

        /// <summary>
        /// The matches are copied with ToList so children can be removed without breaking the
        /// enumeration of canvas.Children. Cast requires every child to be a TileHost, and each
        /// host is matched by its Source.
        /// </summary>
        private static void RemoveTiles(IEnumerable<ITile> tiles, Canvas canvas)
        {
            foreach (var tileHost in canvas.Children.Cast<TileHost>()
                                           .Where(th => tiles.Contains(th.Source))
                                           .ToList())
            {
                canvas.Children.Remove(tileHost);
            }
        }

        /// <summary>
        /// Each tile gets its own TileHost, whose Source callback sets the host's size, background
        /// and canvas position from the tile.
        /// </summary>
        private static void AddTiles(IEnumerable<ITile> tiles, Canvas canvas)
        {
            foreach (var tile in tiles)
            {
                canvas.Children.Add(
                    new TileHost
                    {
                        Source = tile
                    });
            }
        }
    }
}
