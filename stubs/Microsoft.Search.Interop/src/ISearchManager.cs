// Stand-in for Microsoft.Search.Interop's ISearchManager (Windows Search COM interop): the entry
// point to the search service's catalogues.
namespace Microsoft.Search.Interop
{
    public interface ISearchManager
    {
        /// <summary>
        /// The catalogue of the given name, e.g. "SystemIndex".
        /// </summary>
        ISearchCatalogManager GetCatalog(string pszCatalog);
    }
}
