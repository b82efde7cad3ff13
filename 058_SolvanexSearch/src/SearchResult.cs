/*
 * Lazily merges several provider queries into one item stream and keeps user hints alongside.
 * Nothing runs until GetItems is enumerated. Then each query executes in order, items whose Id
 * matches an earlier one, compared case-insensitively, are dropped, and disposable queries are
 * disposed when enumeration finishes or is abandoned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PelveNex;
using PelveNex.Extensions;
using Solvanex.Search.Interfaces;
using PostSharp.Patterns.Contracts;
using PelveNex.Logger.Aspects;
using PelveNex.Logger;

namespace Solvanex.Search
{
    class SearchResult : ISearchResult
    {
        private readonly IEnumerable<ISearchQuery> searchQueries;

        public SearchResult([NotNull]IEnumerable<ISearchQuery> searchQueries, IEnumerable<ISearchUserHint> userHints)
        {
            this.searchQueries = searchQueries;

            if (userHints != null)
            {
                // When hints are null the property stays null rather than empty.
                this.UserHints = userHints;
            }
        }

        [LogTiming(LogLevel.Debug)]
        public IEnumerable<ISearchResultItem> GetItems(CancellationToken cancellationToken)
        {
            ISearchQuery[] queries = null;
            try
            {
                // Materializing lets the finally block dispose exactly the queries that ran; if
                // this throws, queries stays null and nothing is disposed.
                queries = this.searchQueries.ToArray();
                foreach (ISearchResultItem item in queries.SelectMany(x => x.Execute(cancellationToken)).Distinct(SearchResultItemEqualityComparer.Instance))
                {
                    yield return item;
                }
            }
            finally
            {
                DisposeSearchQueries(queries);
            }
        }

        private void DisposeSearchQueries(IEnumerable<ISearchQuery> queries)
        {
            if (queries != null)
            {
                queries.OfType<IDisposable>().ForEach(x => x.Dispose());
            }
        }

        public IEnumerable<ISearchUserHint> UserHints { get; private set; }
    }
}
