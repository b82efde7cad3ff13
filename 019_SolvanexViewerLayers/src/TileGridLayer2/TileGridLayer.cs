/*
 * Builds a tile grid layer whose control gets a TileGridLayerViewModel as its data context. The
 * view model uses the viewport controller, a tile provider and the dispatcher helper. The public
 * constructor creates an ImageTileProvider from the processing controller, and the layer keeps
 * that provider so it can dispose of it.
 */
namespace Solvanex.Viewer.Layers.TileGridLayer2
{
    using System;
    using System.Runtime.InteropServices;

    using PelveNex.Interfaces;
    using PelveNex.ViewModel;

    using Solvanex.Viewer.Interfaces.Processing;
    using Solvanex.Viewer.Interfaces.TileGrid;
    using Solvanex.Viewer.Interfaces.Viewport;
    using Solvanex.Viewer.Layers.TileGridLayer;
    using Solvanex.Viewer.TileGrid;

    public class TileGridLayer : ViewerLayer, IDisposable
    {
        #region Fields

        private readonly ITileProvider tileProvider;

        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// When the optional layerName is omitted it arrives as null, so Name is null.
        /// </summary>
        public TileGridLayer(
            IViewportTransformationController viewportTransformationController,
            IProcessingController processingController,
            IDispatcherHelper dispatcherHelper,
            [Optional] string layerName)
            : this(
                viewportTransformationController,
                new ImageTileProvider(processingController, dispatcherHelper),
                dispatcherHelper,
                layerName)
        {
        }

        /// <summary>
        /// The same provider instance goes to the view model and to the field, so the one the view
        /// model uses is the one disposed later.
        /// </summary>
        private TileGridLayer(
            IViewportTransformationController viewportTransformationController,
            ITileProvider tileProvider,
            IDispatcherHelper dispatcherHelper,
            string layerName)
            : base(
                new TileGridLayerControl
                    {
                        DataContext = new TileGridLayerViewModel(
                            viewportTransformationController,
                            tileProvider,
                            dispatcherHelper)
                    })
        {
            this.tileProvider = tileProvider;

            this.Name = layerName;
            this.IsVisible = true;
        }

        #endregion
        #region Implemented Interfaces

        #region IDisposable

        /// <summary>
        /// Cleans up the view model first so it stops handling events, then disposes the tile
        /// provider only if the provider implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            ((ViewModelBase)this.Control.DataContext).Cleanup();
            if (this.tileProvider is IDisposable)
            {
                ((IDisposable)this.tileProvider).Dispose();
            }
        }

        #endregion

        #endregion
    }
}
