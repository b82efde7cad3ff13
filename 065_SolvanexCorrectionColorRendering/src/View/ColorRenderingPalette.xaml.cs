using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Solvanex.Correction.ColorRendering.ViewModel;
using Solvanex.Correction.Common.View;

namespace Solvanex.Correction.ColorRendering.View
{
    /// <summary>
    /// Logique d'interaction pour ColorRenderingPalette.xaml
    /// </summary>
    internal partial class ColorRenderingPalette : CorrectionPaletteBase<ColorRenderingViewModel>
    {
        public ColorRenderingPalette()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Force the update binding, because if the user select try to select the same value in the combobox
        /// this value will never be updated
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Pushes the bound source value back into the combobox; without it, reselecting the
            // same category left the display out of step with the view model.
            BindingExpression binding = ((ComboBox) sender).GetBindingExpression(Selector.SelectedItemProperty);

            // Null when SelectedItem has no binding; skip rather than throw.
            if (binding != null)
            {
                binding.UpdateTarget();
            }
        }
    }
}
