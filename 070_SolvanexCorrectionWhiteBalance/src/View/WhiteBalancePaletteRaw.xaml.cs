/*
 * Code-behind for the RAW white balance palette, bound through its base class to
 * WhiteBalanceViewModelRaw.
 */
using System.Windows.Controls;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.WhiteBalance.ViewModel;

namespace Solvanex.Correction.WhiteBalance.View
{
    /// <summary>
    ///   La logique d'interaction pour WhiteBalancePaletteRaw.xaml
    /// </summary>
    internal partial class WhiteBalancePaletteRaw : CorrectionPaletteBase<WhiteBalanceViewModelRaw>
    {
        public WhiteBalancePaletteRaw()
        {
            // Loads the XAML markup; controls declared there exist only after this call.
            InitializeComponent();
        }
    }
}
