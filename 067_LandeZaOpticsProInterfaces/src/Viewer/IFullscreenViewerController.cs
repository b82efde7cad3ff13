using PelveNex.Extensibility;
using System;

namespace LandeZa.OpticsPro.Interfaces.Viewer
{
  /// <summary>
  /// Shared viewer contract; CanShow says whether showing is possible, and VisibilityChanged
  /// carries the new visibility value.
  /// </summary>
  [PelveNex.Extensibility.Attributes.ExportModuleType]
  public interface IFullscreenViewerController : IService, ISharedModule
  {
    /// <summary>
    /// Gets a value indicating whether the fullscreen viewer can be shown
    /// </summary>
    bool CanShow { get; }

    event Action<bool> VisibilityChanged;

    /// <summary>
    /// Gets or sets the visibility of the view
    /// </summary>
    bool IsVisible { get; set; }
  }
}
