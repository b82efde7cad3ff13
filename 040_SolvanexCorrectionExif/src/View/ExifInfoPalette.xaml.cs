/*
 * Code-behind for the palette that binds to ExifInfoViewModel and loads its XAML.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Exif.ViewModel;

namespace Solvanex.Correction.Exif.View
{
  internal partial class ExifInfoPalette : CorrectionPaletteBase<ExifInfoViewModel>
  {
    public ExifInfoPalette()
    {
      InitializeComponent();
    }
  }
}
