/*
 * Code-behind for a Grid-based debug control; InitializeComponent loads its XAML-defined content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.DebugLayer
{
  [ExcludeFromCodeCoverage]
  public partial class DebugLayerControl : Grid
  {
    public DebugLayerControl()
    {
      InitializeComponent();
    }
  }
}
