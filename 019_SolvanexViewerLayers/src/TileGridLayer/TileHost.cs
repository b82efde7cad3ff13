using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Solvanex.Viewer.Interfaces.TileGrid;

namespace Solvanex.Viewer.Layers.TileGridLayer
{
    /// <summary>
    /// Represents a <see cref="ITile" />.
    /// </summary>
    /// <seealso cref="Panel" />
    public class TileHost : Panel
    {
        /// <summary>
        /// The source property
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source", typeof(ITile), typeof(TileHost),
            new FrameworkPropertyMetadata(null, RefreshTile));

        /// <summary>
        /// Initializes a new instance of the <see cref="TileHost" /> class.
        /// </summary>
        public TileHost()
        {
            // Aliased edges keep neighbouring tiles from showing anti-aliased seams.
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            // Tiles are display only and leave mouse input to the layers underneath.
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Gets or sets the source <see cref="ITile" />.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public ITile Source
        {
            get => (ITile)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
        
        private static void RefreshTile(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Source already holds the new value here, so both checks pass only when a tile is set
            // on a TileHost.
            var tileHost = d as TileHost;

            var value = e.NewValue as ITile;
            var color = tileHost?.Source;
            if (color == null || value == null)
                return;

            // Size and position come straight from the tile's pixel Area, placing the host at its
            // spot on the parent Canvas.
            tileHost.Width = value.Area.Width;
            tileHost.Height = value.Area.Height;
            tileHost.Background = value.Brush;

            Canvas.SetLeft(tileHost, value.Area.X);
            Canvas.SetTop(tileHost, value.Area.Y);
        }
    }
}
