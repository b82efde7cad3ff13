using PelveNex.Extensibility.Attributes;
using System.Collections.Generic;
using PelveNex.Extensibility;

namespace Solvanex.Search.Interfaces
{
    /// <summary>
    /// A <see cref="ISearchProvider"/> are modules that provide functionality for searching for serach results for a given query.
    /// </summary>
    [ExportModuleType]
    public interface ISearchProvider: ISharedModule
    {
        /// <summary>
        /// Only available providers are asked to build a query.
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// May return null, in which case the provider contributes no query.
        /// </summary>
        ISearchQuery BuildQuery(string query);

        IEnumerable<ISearchUserHint> GetUserHints();
    }
}
