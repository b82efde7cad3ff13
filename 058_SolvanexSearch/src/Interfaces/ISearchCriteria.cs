/*
 * Contract for narrowing a queryable item source by a search string.
 */
using System.Linq;

namespace Solvanex.Search.Interfaces
{
    public interface ISearchCriteria<T>
    {
        IQueryable<T> Filter(IQueryable<T> itemsSource, string searchString);
    }
}
