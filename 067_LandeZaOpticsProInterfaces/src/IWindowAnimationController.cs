/*
 * Shared module that animates minimizing a WPF Window toward a given screen Rect.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IWindowAnimationController : ISharedModule
    {
        void AnimateMinimize(Window window, Rect screenArea);
    }
}
