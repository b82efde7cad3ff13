/*
 * Creates a named, visible debug layer whose control is bound to a DebugLayerViewModel; Dispose
 * calls that view model's Cleanup so it detaches its handlers from the controller, the provider
 * and the current image.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.ViewModel;

namespace Solvanex.Viewer.Layers.DebugLayer
{
  public class DebugLayer : ViewerLayer, IDisposable
  {
    public DebugLayer(IViewportTransformationController viewportTransformationController, ICorrectedImageProvider correctedImageProvider) : base(new DebugLayerControl { DataContext = new DebugLayerViewModel(viewportTransformationController, correctedImageProvider) })
    {
      Name = "DebugLayer";
      IsVisible = true;
    }

    public void Dispose()
    {
      ((ViewModelBase)Control.DataContext).Cleanup();
    }
  }
}
