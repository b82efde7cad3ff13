/*
 * Code-behind for the red-eye palette. It only loads its XAML, and its base class is typed to
 * RedEyesPaletteViewModel.
 */
namespace Solvanex.Correction.RedEyes.View
{
    using System.Windows.Controls;

    using Solvanex.Correction.Common.View;
    using Solvanex.Correction.RedEyes.ViewModel;

    using PelveNex.UI.Interfaces;

    using GalaSoft.MvvmLight;

    using global::Solvanex.Correction.Common.Interfaces;

    internal partial class RedEyesPalette : CorrectionPaletteBase<RedEyesPaletteViewModel>
    {
        public RedEyesPalette()
        {
            this.InitializeComponent();
        }
    }
}
