using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.AggregateLayer
{
    /// <summary>
    /// Interaction logic for AggregateLayerControl.xaml (the first commit has no view of this layer: written for what
    /// its view model offers).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class AggregateLayerControl : Grid
    {
        public AggregateLayerControl()
        {
            InitializeComponent();
        }
    }
}
