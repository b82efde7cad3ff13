namespace Solvanex.Correction.Exif.View
{
    using Solvanex.Correction.Common.View;
    using Solvanex.Correction.Exif.ViewModel;

    /// <summary>
    /// Interaction logic for ExifEditorPalette.xaml
    /// </summary>
    partial class ExifEditorPalette : CorrectionPaletteBase<ExifEditorViewModel>
    {
        #region Life Cycle Methods

        /// <summary>
        /// Initializes a new instance of the ExifEditorPalette class.
        /// </summary>
        public ExifEditorPalette()
        {
            // Loads the XAML; named elements and bindings exist only after this call.
            this.InitializeComponent();
        }
        #endregion
    }
}
