using System;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;

namespace Solvanex.Viewer.Layers.PaintLayer
{
    /// <summary>
    /// Paint layer for filters painting support.
    /// </summary>
    public class PaintLayer : ViewerLayer, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaintLayer"/> class.
        /// </summary>
        /// <param name="viewportTransformationController">
        /// The <see cref="IViewportTransformationController"/>.
        /// </param>
        /// <param name="correctedImageProvider">
        /// The <see cref="ICorrectedImageProvider"/>.
        /// </param>
        public PaintLayer(
            IViewportTransformationController viewportTransformationController,
            ICorrectedImageProvider correctedImageProvider)
            : base(
                new PaintLayerControl
                {
                    DataContext = new PaintLayerViewModel(
                        viewportTransformationController,
                        correctedImageProvider)
                })
        {
            // Fixed name, unlike tile layers, which take an optional name from the caller.
            Name = "PaintLayer";
            // Starts hidden and stays so until painting is enabled elsewhere, so it does not cover
            // the image layers by default.
            IsVisible = false;
        }

        /// <summary>
        /// Releases <see cref="PaintLayer"/> resources.
        /// </summary>
        public void Dispose()
        {
            ((PaintLayerViewModel)Control.DataContext).Cleanup();
        }
    }
}
