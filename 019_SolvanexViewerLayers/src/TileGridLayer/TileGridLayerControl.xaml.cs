using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.TileGridLayer
{
    /// <summary>
    /// Interaction logic for TileGridLayerControl.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class TileGridLayerControl : Grid
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TileGridLayerControl"/> class.
        /// </summary>
        public TileGridLayerControl()
        {
            // Builds the canvas whose Tiles, Transform, ScalingMode and ValidArea bindings come
            // from a TileGridLayerViewModel set as DataContext.
            InitializeComponent();
        }
    }
}
