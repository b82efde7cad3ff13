/*
 * Code-behind for the edge-defect palette, typed to EdgeDefectsViewModel by its base class; the
 * constructor only loads the XAML.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.EdgeDefects.ViewModel;

namespace Solvanex.Correction.EdgeDefects.View
{
  internal partial class EdgeDefectsPalette : CorrectionPaletteBase<EdgeDefectsViewModel>
  {
    public EdgeDefectsPalette()
    {
      this.InitializeComponent();
    }
  }
}
