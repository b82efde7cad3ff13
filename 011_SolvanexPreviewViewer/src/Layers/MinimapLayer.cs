/*
 * Wraps a minimap control in a viewer layer and sets the control's data context to a new
 * MinimapLayerViewModel built from the given viewport controller, image providers, zoom controller
 * and expanded flag. The layer is named and made visible at construction. Disposing it calls the
 * view model's Cleanup, which detaches the handlers it attached to the shared controller and
 * providers.
 */
using System;
using PelveNex.ViewModel;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers;

namespace Solvanex.Preview.Viewer.Layers
{
    public class MinimapLayer : ViewerLayer, IDisposable
    {
        public MinimapLayer(IViewportTransformationController viewportTransformationController,
                            ISourceImageProvider sourceImageProvider,
                            ICorrectedImageProvider correctedImageProvider,
                            IZoomController zoomController,
                            bool isExpanded)
            : base(
                new MinimapLayerControl()
                    {
                        DataContext = new MinimapLayerViewModel(viewportTransformationController,
                                                                sourceImageProvider,
                                                                correctedImageProvider,
                                                                zoomController,
                                                                isExpanded)
                    })
        {
            Name = "MinimapLayer";
            IsVisible = true;
        }

        /// <summary>
        /// The cast expects the control's data context to still be a ViewModelBase; if another
        /// object has been set there, disposal throws.
        /// </summary>
        public void Dispose()
        {
            ((ViewModelBase)Control.DataContext).Cleanup();
        }
    }
}
