/*
 * Contract for a prepared query that yields result items and observes cancellation.
 */
using System.Collections.Generic;
using System.Threading;

namespace Solvanex.Search.Interfaces
{
    public interface ISearchQuery
    {
        IEnumerable<ISearchResultItem> Execute(CancellationToken cancellationToken);
    }
}
