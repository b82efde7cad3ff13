/*
 * Defines a named, initially visible layer whose view model supplies one brush, taken in the
 * constructor from the Random extension on a new SolidColorBrush.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Solvanex.Viewer.Interfaces.Helpers;
using PelveNex.ViewModel;

namespace Solvanex.Viewer.Layers.BackgroundLayer
{
  public class BackgroundLayer : ViewerLayer
  {
    public BackgroundLayer()
      : base(new BackgroundLayerControl { DataContext = new BackgroundLayerViewModel() })
    {
      Name = "BackgroundLayer";
      IsVisible = true;
    }
  }

  [ExcludeFromCodeCoverage]
  public class BackgroundLayerViewModel : ViewModelBase
  {
    public BackgroundLayerViewModel()
    {
      BackgroundBrush = new SolidColorBrush().Random();
    }

    /// <summary>
    /// The setter is private and raises no change notification, so the brush stays fixed for the
    /// view model's lifetime.
    /// </summary>
    public Brush BackgroundBrush { get; private set; }
  }
}
