/*
 * Module interface, marked with ExportModuleType, whose one method returns an ISearchManager from
 * the Microsoft.Search.Interop library.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Microsoft.Search.Interop;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
    [ExportModuleType]
    public interface ISearchManagerProvider : ISharedModule, IModuleBase, IExtension
    {
        ISearchManager GetSearchManager();
    }
}
