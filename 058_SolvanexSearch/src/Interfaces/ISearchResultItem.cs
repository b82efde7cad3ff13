/*
 * Minimal search hit: an Id, used to drop duplicates, and a Name.
 */
namespace Solvanex.Search.Interfaces
{
    public interface ISearchResultItem
    {
        string Id { get; }

        string Name { get; }
    }
}
