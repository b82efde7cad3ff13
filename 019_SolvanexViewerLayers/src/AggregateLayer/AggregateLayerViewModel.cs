/*
 * Holds the child layers shown by an aggregate layer and, on cleanup, disposes those that
 * implement IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Solvanex.Viewer.Interfaces.Layers;
using PelveNex.Extensions;
using PelveNex.ViewModel;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.Layers.AggregateLayer
{
  public class AggregateLayerViewModel : ViewModelBase
  {
    /// <summary>
    /// Stored by reference, not copied; a lazy sequence is enumerated again by each reader of
    /// Layers and by Cleanup.
    /// </summary>
    private readonly IEnumerable<IViewerLayer> layers;

    public AggregateLayerViewModel([NotNull] IEnumerable<IViewerLayer> layers)
    {
      this.layers = layers;
    }

    public IEnumerable<IViewerLayer> Layers { get { return layers; } }

    public override void Cleanup()
    {
      layers.OfType<IDisposable>().ForEach(x => x.Dispose());
      base.Cleanup();
    }
  }
}
