/*
 * Code-behind for the keystoning palette that, once the palette is initialized, fills its tool
 * hosts with buttons built by the three keystoning tool selectors. Each selector is fetched from
 * the service locator as a module and asked for a UI element bound to PreviewToolTarget. That
 * element is then given the palette's DataContext and added to a host panel. A selector or element
 * that is missing or is not a Control is skipped without error.
 */
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Keystoning.ViewModel;
using PelveNex.UI;
using System.Windows.Controls;
using PelveNex.Extensibility;
using Solvanex.Correction.Keystoning.PreviewTools;

namespace Solvanex.Correction.Keystoning.View
{
    /// <summary>
    /// Interaction logic for KeystoningPalette.xaml
    /// </summary>
    internal partial class KeystoningPalette : CorrectionPaletteBase<KeystoningViewModel>
    {
        public KeystoningPalette()
        {
            InitializeComponent();
        }

        public override void PaletteInitialized()
        {
            base.PaletteInitialized();

            // The horizon button is added only when the border around its host exists. The border
            // gets the container style only once a button has actually been built.
            if (m_borderTool != null) {

                var horizonToolSelector = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<KeystoningHorizonToolSelector>();
                if (horizonToolSelector != null) {
                    var ctrl = horizonToolSelector.BuildUIElement(PreviewToolTarget) as Control;
                    if (ctrl != null) {
                        // Sharing the palette's DataContext lets the button's bindings resolve
                        // against the same data as the palette.
                        ctrl.DataContext = DataContext;
                        var border = TryFindResource("ToolButtonsContainerBorder") as System.Windows.Style;
                        if (border != null) m_borderTool.Style = border;
                        HorizonToolHost.Children.Add(ctrl);
                    }
                }
            }

            // The parallel and rectangle buttons share AdvancedHorizonToolHost, so both that host
            // and its border must exist.
            if ((AdvancedHorizonToolHost != null) && (m_borderTool2 != null)) {
                var parallelToolSelector = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<KeystoningParallelToolSelector>();
                if (parallelToolSelector != null) {
                    var ctrl = parallelToolSelector.BuildUIElement(PreviewToolTarget) as Control;
                    if (ctrl != null) {
                        ctrl.DataContext = DataContext;
                        var border = TryFindResource("ToolButtonsContainerBorder") as System.Windows.Style;
                        if (border != null) m_borderTool2.Style = border;
                        AdvancedHorizonToolHost.Children.Add(ctrl);
                    }
                }

                // This button does not restyle the border, so if no parallel button was built, the
                // second border keeps its default style.
                var rectangleToolSelector = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<KeystoningRectangleToolSelector>();
                if (rectangleToolSelector != null) {
                    var ctrl = rectangleToolSelector.BuildUIElement(PreviewToolTarget) as Control;
                    if (ctrl != null) {
                        ctrl.DataContext = DataContext;
                        AdvancedHorizonToolHost.Children.Add(ctrl);
                    }
                }
            }
        }
    }
}
