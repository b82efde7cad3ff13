using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;
using Solvanex.Viewer.Interfaces.Layers;
using Solvanex.Viewer.Interfaces.Processing;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers.AggregateLayer;

namespace Solvanex.Viewer.Layers.DualImageLayer
{
    /// <summary>
    /// The two images of a <see cref="DualImageLayer"/> (the first commit names this view model
    /// without holding it): one tile grid layer per processing controller, both placed by the same
    /// viewport transform, the left one (the quick fallback) under the right one (the corrected
    /// image). Shown by the AggregateLayerControl; Cleanup disposes both tile grid layers.
    /// </summary>
    public class DualImageLayerViewModel : AggregateLayerViewModel
    {
        public DualImageLayerViewModel(
            [NotNull] IViewportTransformationController viewportTransformationController,
            [NotNull] IDispatcherHelper dispatcherHelper,
            [Required] string contentType,
            [NotNull] IProcessingController leftProcessingController,
            [NotNull] IProcessingController rightProcessingController)
            : base(new IViewerLayer[]
            {
                new TileGridLayer.TileGridLayer(viewportTransformationController, leftProcessingController, dispatcherHelper, contentType + "Fallback")
                {
                    Order = DualImageLayer.FallbackTileGridLayerOrder
                },
                new TileGridLayer.TileGridLayer(viewportTransformationController, rightProcessingController, dispatcherHelper, contentType)
                {
                    Order = DualImageLayer.CorrectedTileGridLayerOrder
                },
            })
        {
        }
    }
}
