/*
 * Code-behind for the texture palette. It binds the XAML view to `TexturePaletteViewModel` through
 * its base class and loads the markup.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Texture.ViewModel;

namespace Solvanex.Correction.Texture.View
{
    /// <summary>
    /// Interaction logic for TexturePalette.xaml
    /// </summary>
    internal partial class TexturePalette : CorrectionPaletteBase<TexturePaletteViewModel>
    {
        #region Constructors

        public TexturePalette()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
