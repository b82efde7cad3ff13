using System.Windows.Controls;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.WhiteBalance.ViewModel;

namespace Solvanex.Correction.WhiteBalance.View
{
    /// <summary>
    ///   Interaction logic for WhiteBalancePaletteRgb.xaml (written for the RGB plug-in, like WhiteBalancePaletteRaw)
    /// </summary>
    internal partial class WhiteBalancePaletteRgb : CorrectionPaletteBase<WhiteBalanceViewModelRgb>
    {
        /// <summary>
        /// RGB white balance palette view bound to WhiteBalanceViewModelRgb.
        /// </summary>
        public WhiteBalancePaletteRgb()
        {
            InitializeComponent();
        }
    }
}
