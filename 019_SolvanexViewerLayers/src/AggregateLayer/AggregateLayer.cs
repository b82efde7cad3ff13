/*
 * Builds a viewer layer whose control shows an AggregateLayerViewModel over the given child
 * layers; Dispose forwards to that view model's Cleanup, which disposes the disposable children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PelveNex.ViewModel;
using Solvanex.Viewer.Interfaces.Layers;
using GalaSoft.MvvmLight;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.Layers.AggregateLayer
{
  public class AggregateLayer : ViewerLayer, IDisposable
  {
    public AggregateLayer([NotNull] IEnumerable<IViewerLayer> layers) : base(new AggregateLayerControl { DataContext = new AggregateLayerViewModel(layers) })
    {
    }

    public void Dispose()
    {
      ((ICleanup)Control.DataContext).Cleanup();
    }
  }
}
