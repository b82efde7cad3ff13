/*
 * Builds a viewer layer that shows tiles from an image tile provider. The public constructor wraps
 * the processing controller in an ImageTileProvider. The private constructor passes that provider
 * to a TileGridLayerViewModel, which becomes the control's data context. It also keeps the
 * provider in a field so Dispose can release it after cleaning up the view model.
 */
using System;
using System.Windows;
using PelveNex.Interfaces;
using Solvanex.Viewer.Interfaces.Processing;
using Solvanex.Viewer.Interfaces.TileGrid;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.TileGrid;

namespace Solvanex.Viewer.Layers.TileGridLayer
{
    /// <summary>
    /// Implements a dynamic tiles grid layer.
    /// </summary>
    public class TileGridLayer : ViewerLayer, IDisposable
    {
        /// <summary>
        /// The view model shares this same instance; the field is read only by Dispose.
        /// </summary>
        private readonly ITileProvider tileProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="TileGridLayer"/> class.
        /// </summary>
        public TileGridLayer(
            IViewportTransformationController viewportTransformationController,
            IProcessingController processingController,
            IDispatcherHelper dispatcherHelper,
            string layerName = null)
            : this(viewportTransformationController, new ImageTileProvider(processingController, dispatcherHelper), dispatcherHelper, layerName)
        {

        }

        private TileGridLayer(
            IViewportTransformationController viewportTransformationController,
            ITileProvider tileProvider,
            IDispatcherHelper dispatcherHelper,
            string layerName)
            : base(
               new TileGridLayerControl
               {
                   DataContext = new TileGridLayerViewModel(viewportTransformationController, tileProvider, dispatcherHelper)
               })
        {
            this.tileProvider = tileProvider;
            // Stays null when the public constructor is called without a layer name.
            Name = layerName;
            IsVisible = true;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            ((TileGridLayerViewModel)Control.DataContext).Cleanup();
            (tileProvider as IDisposable)?.Dispose();
        }
    }
}
