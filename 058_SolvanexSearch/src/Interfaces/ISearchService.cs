/*
 * Exported service contract that runs a query string and returns its result.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Search.Interfaces
{
    [ExportModuleType]
    public interface ISearchService : IService
    {
        ISearchResult Search(string query);
    }
}
