/*
 * Exposes one read-only WPF Rect, ElementRect, as an exported shared module.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IElementScreenLocationProvider : ISharedModule
    {
        Rect ElementRect { get; }
    }
}
