/*
 * Builds an overlay layer whose control gets an OverlayLayerViewModel as its data context. The
 * view model is built from the given source image provider and viewport controller, and the layer
 * starts out visible.
 */
namespace Solvanex.Viewer.Layers.OverlayLayer
{
    using System;

    using PelveNex.ViewModel;

    using Solvanex.Viewer.Interfaces.Image;
    using Solvanex.Viewer.Interfaces.Viewport;

    public class OverlayLayer : ViewerLayer, IDisposable
    {
        #region Constructors and Destructors

        public OverlayLayer(
            IViewportTransformationController viewportTransformationController,
            ISourceImageProvider sourceImageProvider)
            : base(
                new OverlayLayerControl
                    {
                        DataContext = new OverlayLayerViewModel(sourceImageProvider, viewportTransformationController)
                    })
        {
            this.Name = "OverlayLayer";
            this.IsVisible = true;
        }

        #endregion

        #region IDisposable
        /// <summary>
        /// Calls Cleanup on the view model held in the control's data context, which detaches its
        /// event handlers; the cast needs that data context to still be a ViewModelBase.
        /// </summary>
        public void Dispose()
        {
            ((ViewModelBase)this.Control.DataContext).Cleanup();
        }
        #endregion
    }
}
