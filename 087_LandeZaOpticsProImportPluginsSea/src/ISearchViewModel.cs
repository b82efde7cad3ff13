/*
 * Defines an exported shared-module contract whose only member is the selected search result.
 */
using Solvanex.Search.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.ImportPlugins.Search
{
    [ExportModuleType]
    public interface ISearchViewModel : ISharedModule
    {
        /// <summary>
        /// Settable, so implementers must accept selection changes from callers.
        /// </summary>
        ISearchResultItemViewModel SelectedResult { get; set; }
    }
}
