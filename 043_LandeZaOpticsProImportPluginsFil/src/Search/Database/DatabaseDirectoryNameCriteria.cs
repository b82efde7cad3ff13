using System.Linq;

using LandeZa.OpticsPro.Database.Functions;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using Solvanex.Search.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    /// <summary>
    /// Represents a <see cref="ISearchCriteria{TItemsSource}" /> finding folders having a specific name.
    /// </summary>
    internal class DatabaseDirectoryNameCriteria : ISearchCriteria<IDopFolder>
    {
        #region ISearchCriteria Members

        /// <summary>
        /// Filters the given <paramref name="itemsSource" /> to retrieve the matching <see cref="IDopFolder" />.
        /// </summary>
        /// <param name="itemsSource">A source containing the <see cref="IDopFolder" /> to search through.</param>
        /// <param name="searchString">A string containing the name of the folders to look for.</param>
        public IQueryable<IDopFolder> Filter([NotNull] IQueryable<IDopFolder> itemsSource, string searchString)
        {
            // The match runs inside SQLite through a custom function: a substring match that
            // ignores case and diacritics. Because it is a custom function, this predicate cannot
            // be evaluated by LINQ to Objects.
            return itemsSource.Where(item => SQLiteFunctions.DiacriticsAndCaseInsensitiveContains(item.Name, searchString));
        }

        #endregion
    }
}
