using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.ComparisonLayer
{
    /// <summary>
    /// Interaction logic for ComparisonLayerControl.xaml (the first commit has no view of this layer: written for what
    /// its view model offers).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ComparisonLayerControl : Grid
    {
        public ComparisonLayerControl()
        {
            InitializeComponent();
        }
    }
}
