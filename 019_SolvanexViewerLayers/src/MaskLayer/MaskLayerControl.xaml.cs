using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.MaskLayer
{
    /// <summary>
    /// Interaction logic for MaskLayerControl.xaml (the first commit has no view of this layer: written for what
    /// its view model offers).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MaskLayerControl : Grid
    {
        public MaskLayerControl()
        {
            InitializeComponent();
        }
    }
}
