/*
 * Wraps a mask editor in a ComparisonLayerViewModel shown by a ComparisonLayerControl; Dispose
 * runs the view model's Cleanup, which disposes the editor if it is disposable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Solvanex.Viewer.Interfaces;
using GalaSoft.MvvmLight;

namespace Solvanex.Viewer.Layers.ComparisonLayer
{
  public class ComparisonLayer : ViewerLayer, IDisposable
  {
    [ExcludeFromCodeCoverage]
    public ComparisonLayer(IMaskEditor maskEditor) : this(new ComparisonLayerViewModel(maskEditor))
    {
    }

    /// <summary>
    /// Accepts any ICleanup as the control's DataContext, and Dispose relies on exactly that type.
    /// </summary>
    internal ComparisonLayer(ICleanup viewModel) : base(new ComparisonLayerControl { DataContext = viewModel })
    {
      Name = "ComparisonLayer";
      IsVisible = true;
    }

    public void Dispose()
    {
      ((ICleanup)Control.DataContext).Cleanup();
    }
  }
}
