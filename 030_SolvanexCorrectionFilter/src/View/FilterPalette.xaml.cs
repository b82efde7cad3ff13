/*
 * Code-behind for the filter palette view, typed to FilterViewModel. Its constructor only loads
 * the XAML.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Filter.ViewModel;
using Solvanex.Correction.Common.View;

namespace Solvanex.Correction.Filter.View
{
    internal partial class FilterPalette : CorrectionPaletteBase<FilterViewModel>
    {
        public FilterPalette()
        {
            InitializeComponent();
        }
    }
}
