using System.Linq;

using Solvanex.Search.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    /// <summary>
    /// Represents a <see cref="ISearchCriteria{TItemsSource}" /> finding folders which are not root folders.
    /// </summary>
    internal class DatabaseDirectoryNotRootCriteria : ISearchCriteria<IDopFolder>
    {
        #region ISearchCriteria Members

        /// <summary>
        /// Filters the given <paramref name="itemsSource" /> to retrieve the matching <see cref="IDopFolder" />.
        /// </summary>
        /// <param name="itemsSource">A source containing the <see cref="IDopFolder" /> to search through.</param>
        /// <param name="searchString">A value not used by this method.</param>
        public IQueryable<IDopFolder> Filter([NotNull] IQueryable<IDopFolder> itemsSource, string searchString)
        {
            // Root folders have no parent, so a null ParentFolderId drops them. The search string
            // is ignored, so this filter is the same for every search. On an IQueryable the
            // predicate is translated by the query provider rather than run in memory.
            return itemsSource.Where(item => item.ParentFolderId != null);
        }

        #endregion
    }
}
