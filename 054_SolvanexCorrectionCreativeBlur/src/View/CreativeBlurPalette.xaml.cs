/*
 * Code-behind for the palette view, which ties its base palette type to
 * CreativeBlurPaletteViewModel and only loads its markup.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.CreativeBlur.ViewModel;

namespace Solvanex.Correction.CreativeBlur.View
{
  /// <summary>
  /// Interaction logic for CreativeBlurPalette.xaml
  /// </summary>
  internal partial class CreativeBlurPalette : CorrectionPaletteBase<CreativeBlurPaletteViewModel>
  {
    public CreativeBlurPalette()
    {
      InitializeComponent();
    }
  }
}
