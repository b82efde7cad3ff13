using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.BackgroundLayer
{
    /// <summary>
    /// Interaction logic for BackgroundLayerControl.xaml (the first commit has no view of this layer: written for what
    /// its view model offers).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class BackgroundLayerControl : Grid
    {
        public BackgroundLayerControl()
        {
            InitializeComponent();
        }
    }
}
