/*
 * Code-behind for the toolbar layer control. It sets the given view model as DataContext and then
 * loads its markup with InitializeComponent.
 */
namespace Solvanex.Preview.Viewer.Layers.Toolbar
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;

    [ExcludeFromCodeCoverage]
    public partial class ToolbarLayerControl : UserControl
    {
        public ToolbarLayerControl(ToolbarLayerViewModel toolbarLayerViewModel)
        {
            this.DataContext = toolbarLayerViewModel;
            this.InitializeComponent();
        }
    }
}
