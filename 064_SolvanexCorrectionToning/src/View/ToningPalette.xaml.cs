/*
 * Code-behind for the toning palette. The constructor only builds the controls defined in XAML,
 * and the generic base class ties the palette to ToningViewModel.
 */
using PelveNex.CorrectionEngine.Settings.Constraints;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Toning.ViewModel;

namespace Solvanex.Correction.Toning.View
{
    /// <summary>
    /// Interaction logic for ToningPalette.xaml
    /// </summary>
    internal partial class ToningPalette : CorrectionPaletteBase<ToningViewModel>
    {
        public ToningPalette()
        {
            InitializeComponent();
        }

    }
}
