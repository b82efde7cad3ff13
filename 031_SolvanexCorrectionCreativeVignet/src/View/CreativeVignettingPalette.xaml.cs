/*
 * Code-behind for the vignetting palette view. Its constructor only loads the markup.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.CreativeVignetting.ViewModel;

namespace Solvanex.Correction.CreativeVignetting.View
{
    internal partial class CreativeVignettingPalette
    {
        public CreativeVignettingPalette()
        {
            this.InitializeComponent();
        }
    }
}
