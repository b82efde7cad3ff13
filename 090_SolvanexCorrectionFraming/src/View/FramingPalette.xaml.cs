namespace Solvanex.Correction.Framing.View
{
    using System.Windows.Controls;

    using Solvanex.Correction.Common.View;
    using Solvanex.Correction.Framing.ViewModel;

    /// <summary>
    /// Interaction logic for FramingPalette.xaml
    /// </summary>
    internal partial class FramingPalette : CorrectionPaletteBase<FramingViewModel>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FramingPalette"/> class.
        /// </summary>
        public FramingPalette()
        {
            // Loads the XAML-defined layout; the view model type is fixed by the base class
            // generic argument, not set here.
            this.InitializeComponent();
        }

        #endregion
    }
}
