/*
 * Builds the navigation layer, whose control gets a NavigationLayerViewModel as its data context,
 * created from the given controllers and the shared ScreenHelper instance; the layer is named and
 * shown at once.
 */
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers.Properties;
using Solvanex.UI.Helpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex;
using System.Collections.Generic;
using System.Windows.Input;

namespace Solvanex.Viewer.Layers.NavigationLayer
{
    public class NavigationLayer : ViewerLayer
    {
        public NavigationLayer(IViewportTransformationController viewportTransformationController,
            IZoomController zoomController,
            ICorrectedImageProvider correctedImageProvider,
            IRotationHelper rotationHelper,
            ICursorsHelper cursorsHelper)
            : base(new NavigationLayerControl
                {
                    DataContext = new NavigationLayerViewModel(
                        viewportTransformationController,
                        zoomController,
                        correctedImageProvider,
                        rotationHelper,
                        ScreenHelper.Instance,
                        cursorsHelper),
                })
        {
            Name = "NavigationLayer";
            IsVisible = true;

            // The view model is read back from the control's data context because it is created
            // inside the base constructor call. Its zoom commands are bound to F3 for fit and F4
            // for 100 percent, with no modifier keys.
            var vm = (NavigationLayerViewModel)Control.DataContext;

            InputBindings = new List<InputBinding>
            {
                new KeyBinding(vm.ZoomToFitCommand, Key.F3, ModifierKeys.None),
                new KeyBinding(vm.Zoom100PercentCommand, Key.F4, ModifierKeys.None),
            };
        }
    }
}
