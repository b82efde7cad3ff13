/*
 * Creates a visible layer named PanNavigationLayer whose navigation control is driven by a
 * PanLayerViewModel for drag-only panning.
 */
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers.NavigationLayer;

namespace Solvanex.Viewer.Layers.PanNavigationLayer
{
    public class PanNavigationLayer : ViewerLayer
    {
        public PanNavigationLayer(IViewportTransformationController viewportTransformationController)
            : base(new NavigationLayerControl
            {
                DataContext = new PanLayerViewModel(viewportTransformationController),
            })
        {
            Name = "PanNavigationLayer";
            IsVisible = true;
        }
    }
}
