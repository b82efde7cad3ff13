using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.OverlayLayer
{
    /// <summary>
    /// Interaction logic for OverlayLayerControl.xaml (the first commit has no view of this layer: written for what
    /// its view model offers).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class OverlayLayerControl : Grid
    {
        public OverlayLayerControl()
        {
            InitializeComponent();
        }
    }
}
