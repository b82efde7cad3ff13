using System.Windows;
using System.Windows.Controls;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Perspective.ViewModel;

namespace Solvanex.Correction.Perspective.View
{
    /// <summary>
    /// Interaction logic for a palette for a perspective correction.
    /// </summary>
    internal partial class PerspectivePalette : 
        CorrectionPaletteBase<PerspectiveViewModel>
    {
        /// <summary>
        /// The XAML binds the sliders to this view model's range and value properties.
        /// </summary>
        public PerspectivePalette()
        {
            this.InitializeComponent();
        }
    }
}
