using System.Collections.Generic;
using System.Threading;

namespace Solvanex.Search.Interfaces
{
    public interface ISearchResult
    {
        /// <summary>
        /// May be null when the result was created without hints.
        /// </summary>
        IEnumerable<ISearchUserHint> UserHints { get; }  

        /// <summary>
        /// Get all search result items.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token to check if we have to cancel the operation.</param>
        IEnumerable<ISearchResultItem> GetItems(CancellationToken cancellationToken);
    }
}
