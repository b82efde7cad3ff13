/*
 * Code-behind for the toolbar user control; its constructor only loads the markup through
 * InitializeComponent.
 */
namespace Solvanex.Preview.Viewer.Layers.Toolbar
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;

    [ExcludeFromCodeCoverage]
    public partial class ToolbarControl : UserControl
    {
        public ToolbarControl()
        {
            this.InitializeComponent();
        }
    }
}
