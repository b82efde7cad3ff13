/*
 * Exposes a mask editor and its template selector to the comparison layer's control, and takes
 * ownership of the editor by disposing it during cleanup when it implements IDisposable.
 */
using System;
using System.Windows.Controls;
using PostSharp.Patterns.Contracts;
using Solvanex.Viewer.Interfaces;
using PelveNex.ViewModel;

namespace Solvanex.Viewer.Layers.ComparisonLayer
{
  public class ComparisonLayerViewModel : ViewModelBase
  {
    public ComparisonLayerViewModel([NotNull] IMaskEditor maskEditor)

    {
      MaskEditor = maskEditor;
    }

    public IMaskEditor MaskEditor { get; private set; }

    /// <summary>
    /// Read through on every access, so it follows whatever the editor returns at that moment.
    /// </summary>
    public DataTemplateSelector TemplateSelector
    {
      get { return MaskEditor.TemplateSelector; }
    }

    public override void Cleanup()
    {
      var disposable = MaskEditor as IDisposable;
      if (disposable != null)
      {
        disposable.Dispose();
      }

      base.Cleanup();
    }
  }
}
