using System.Windows;
using System.Windows.Controls;
using PostSharp.Patterns.Contracts;
using Solvanex.Correction.Lighting.ViewModel;

namespace Solvanex.Correction.Lighting.PreviewTool
{
    /// <summary>
    /// Written for LightingPreviewTool.GetToolControlBar: shows the tool's preferences while the
    /// tool is the current one; the view model saves them when the bar is unloaded.
    /// </summary>
    internal partial class LightingControlBar : UserControl
    {
        public LightingControlBar([NotNull] ILightingPreferencesController lightingPreferencesController)
        {
            this.InitializeComponent();

            var viewModel = new LightingPreferencesViewModel(lightingPreferencesController);
            this.DataContext = viewModel;
            this.Unloaded += (sender, e) => viewModel.Cleanup();
        }
    }
}
