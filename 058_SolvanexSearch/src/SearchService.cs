/*
 * Exported as a shared service, it fans a query string out to all imported search providers and
 * wraps their queries and user hints in a SearchResult.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Solvanex.Search.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Search
{
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class SearchService: ISearchService
    {
        private readonly IEnumerable<ISearchProvider> searchProviders;

        [ImportingConstructor]
        public SearchService([ImportMany, NotNull]IEnumerable<ISearchProvider> searchProviders)
        {
            this.searchProviders = searchProviders;
        }

        public void InitService()
        {
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        public ISearchResult Search([NotNull]string query)
        {
            try
            {
                // Deferred LINQ: IsAvailable and BuildQuery run only when the result's items are
                // enumerated, once per enumeration, and null queries are skipped.
                IEnumerable<ISearchQuery> queries =
                    this.searchProviders.Where(x => x.IsAvailable)
                                        .Select(x => x.BuildQuery(query))
                                        .Where(x => x != null);

                // Hints are gathered lazily from every provider, available or not, with null hints
                // removed.
                return new SearchResult(queries, this.searchProviders.SelectMany(x => x.GetUserHints()).Where(x => x != null));
            }
            catch (System.Exception ex)
            {
                // Only exceptions raised while building the result land here; lazily run provider
                // code throws later, during enumeration.
                Log.Helper.Search().Error(ex, "Could not search for query: {0}", query);
                return null;
            }
        }
    }
}
