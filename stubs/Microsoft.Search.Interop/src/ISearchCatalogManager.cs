// Stand-in for Microsoft.Search.Interop's ISearchCatalogManager (Windows Search COM interop): one
// catalogue of the search service.
namespace Microsoft.Search.Interop
{
    public interface ISearchCatalogManager
    {
        /// <summary>
        /// The helper that builds OLE DB queries on this catalogue.
        /// </summary>
        ISearchQueryHelper GetQueryHelper();
    }
}
