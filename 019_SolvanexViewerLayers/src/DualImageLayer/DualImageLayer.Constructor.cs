using System;
using System.Diagnostics.CodeAnalysis;
using Solvanex.Viewer.Interfaces.Processing;
using GalaSoft.MvvmLight;
using PostSharp.Patterns.Contracts;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.Interfaces;

namespace Solvanex.Viewer.Layers.DualImageLayer
{
  /// <summary>
  /// Side-by-side pair of images, each fed by its own processing controller and sharing the
  /// viewport transform.
  /// </summary>
  public partial class DualImageLayer : ViewerLayer, IDisposable
  {
    /// <summary>
    /// Protected, so this layer is created only through a derived class; contentType must not be
    /// null or empty.
    /// </summary>
    [ExcludeFromCodeCoverage]
    protected DualImageLayer([NotNull] IViewportTransformationController viewportTransformationController, [NotNull] IDispatcherHelper dispatcherHelper, [Required] string contentType, [NotNull] IProcessingController leftProcessingController, [NotNull] IProcessingController rightProcessingController)
      : this(new DualImageLayerViewModel(viewportTransformationController, dispatcherHelper, contentType, leftProcessingController, rightProcessingController))
    {
    }

    // The internal constructor (ICleanup view model) and Dispose are the ones of DualImageLayer.cs,
    // which shows the view model in an AggregateLayerControl and also releases the controllers.
  }
}
