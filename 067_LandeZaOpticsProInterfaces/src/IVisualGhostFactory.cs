using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Windows;
using System.Windows.Media;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Builds ghost windows used as drag previews.
    /// </summary>
    [ExportModuleType]
    public interface IVisualGhostFactory : ISharedModule
    {
        /// <summary>
        /// Create a "ghost" window which is an image of the provided visual. This ghost is topmost and does not take focus.
        /// Its position should be updated while this window still exists.
        /// </summary>
        Window Create(Visual targetVisual, Window parentWindow);
    }
}
