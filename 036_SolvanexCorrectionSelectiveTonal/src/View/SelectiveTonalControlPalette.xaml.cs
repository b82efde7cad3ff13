/*
 * Code-behind for the selective tonal palette; the constructor only loads the XAML, and the view
 * model type is fixed by the base class generic argument.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.SelectiveTonalControl.ViewModel;

namespace Solvanex.Correction.SelectiveTonalControl.View
{
    /// <summary>
    /// Interaction logic for SelectiveTonalControlPalette.xaml
    /// </summary>
    internal partial class SelectiveTonalControlPalette : CorrectionPaletteBase<SelectiveTonalControlPaletteViewModel>
    {
        public SelectiveTonalControlPalette()
        {
            InitializeComponent();
        }
    }
}
