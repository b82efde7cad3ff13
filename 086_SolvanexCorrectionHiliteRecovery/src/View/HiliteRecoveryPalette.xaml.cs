/*
 * Code-behind for the palette view, typed to HiliteRecoveryViewModel through its base class; the
 * constructor only loads the XAML component tree.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.HiliteRecovery.ViewModel;

namespace Solvanex.Correction.HiliteRecovery.View
{
    /// <summary>Interaction logic for HiliteRecoveryPalette.xaml</summary>
    public partial class HiliteRecoveryPalette : CorrectionPaletteBase<HiliteRecoveryViewModel>
    {
        public HiliteRecoveryPalette()
        {
            this.InitializeComponent();
        }
    }
}
