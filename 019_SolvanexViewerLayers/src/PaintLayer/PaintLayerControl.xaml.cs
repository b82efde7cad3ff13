using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.PaintLayer
{
    /// <summary>
    /// Interaction logic for PaintLayerControl.xaml (the first commit has no view of this layer: written for what
    /// its view model offers).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class PaintLayerControl : Grid
    {
        public PaintLayerControl()
        {
            InitializeComponent();
        }
    }
}
