using System;
using System.Drawing;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PostSharp.Patterns.Contracts;
using Solvanex.Preview.TargetRequests;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Processing;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers.AggregateLayer;
using Solvanex.Viewer.Processing;
using Solvanex.Viewer.TileGrid;
using PelveNex.Interfaces;

namespace Solvanex.Viewer.Layers.DualImageLayer
{
    /// <summary>
    /// Dt-Lab viewer layer composed of two subimages, with different processing settings
    /// and corresponding controller. This one is mostly doing
    /// a fallbackProcessingController on a smaller thumbnail
    /// and real processing on the whole target  image.
    /// </summary>
    public partial class DualImageLayer : ViewerLayer, IDisposable
    {
        /// <summary>
        /// Side length in pixels of the square thumbnail request used by the fallback controller.
        /// </summary>
        private const int MinimumImageSideSize = 300;

        /// <summary>
        /// The order of the fallback tile grid layer.
        /// </summary>
        public const int FallbackTileGridLayerOrder = 1;

        /// <summary>
        /// The order of the corrected tile grid layer.
        /// </summary>
        public const int CorrectedTileGridLayerOrder = 2;

        /// <summary>
        /// The public constructor builds the fallback controller around a 300 by 300 thumbnail
        /// request and the main controller around a preview request tied to the viewport, so the
        /// quick image shows while full processing runs.
        /// </summary>
        private readonly IProcessingController fallbackProcessingController;
        private readonly IProcessingController processingController;

        /// <summary>
        /// Initializes a new instance of the <see cref="DualImageLayer"/> class.
        /// </summary>
        /// <param name="correctedImageProvider">The corrected image provider.</param>
        /// <param name="transformationController">The transformation controller.</param>
        /// <param name="dispatcherHelper">The dispatcher helper.</param>
        /// <param name="name">The layer name.</param>
        public DualImageLayer(
            ICorrectedImageProvider correctedImageProvider,
            IViewportTransformationController transformationController,
            IDispatcherHelper dispatcherHelper,
            string name)
            : this(
                transformationController,
                dispatcherHelper,
                name,
                new FallbackProcessingController(
                    transformationController,
                    correctedImageProvider,
                    new ThumbnailTargetRequest(new Size(MinimumImageSideSize, MinimumImageSideSize), 4u)),
                new ProcessingController(
                    transformationController,
                    correctedImageProvider,
                    new PreviewTargetRequest(transformationController, 256)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DualImageLayer"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        internal DualImageLayer([NotNull] ICleanup viewModel)
            : base(new AggregateLayerControl
            {
                DataContext = viewModel
            })
        {
            Name = "DualImageLayer";
            IsVisible = true;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            ((ICleanup)Control.DataContext).Cleanup();
            // The view model is cleaned up first, then both controllers, main before fallback;
            // only controllers that implement IDisposable are released.
            Dispose(processingController);
            Dispose(fallbackProcessingController);
        }

        /// <summary>
        /// The internal constructor sets neither controller, so either can be null; the
        /// null-conditional call then does nothing.
        /// </summary>
        private void Dispose(IProcessingController controller)
        {
            (controller as IDisposable)?.Dispose();
        }
    }
}
