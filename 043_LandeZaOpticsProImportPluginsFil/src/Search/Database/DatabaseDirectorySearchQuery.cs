using System.Collections.Generic;
using System.Linq;
using System.Threading;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.DopCommon.Comparers;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;
using Solvanex.Search.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    /// <summary>
    /// Represents a <see cref="ISearchQuery" /> extracting <see cref="IDopFolder" /> matching a specific criteria.
    /// </summary>
    internal class DatabaseDirectorySearchQuery : ISearchQuery
    {
        #region Fields

        private readonly IQueryable<IDopFolder> query;
        private readonly IDirectoryHelper directoryHelper;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDirectorySearchQuery" /> class.
        /// </summary>
        /// <param name="query">A query extracting <see cref="IDopFolder" /> matching a specific filter.</param>
        public DatabaseDirectorySearchQuery(IQueryable<IDopFolder> query)
            : this (query, DirectoryHelper.Instance)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDirectorySearchQuery" /> class.
        /// </summary>
        /// <param name="query">A query extracting <see cref="IDopFolder" /> matching a specific filter.</param>
        /// <param name="directoryHelper">An <see cref="IDirectoryHelper"/> instance.</param>
        internal DatabaseDirectorySearchQuery([NotNull] IQueryable<IDopFolder> query, [NotNull] IDirectoryHelper directoryHelper)
        {
            this.query = query;

            this.directoryHelper = directoryHelper;
        }

        #endregion

        #region ISearchQuery Members

        /// <summary>
        /// Executes a query to extract <see cref="IDopFolder" /> matching a specific criteria.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken" /> allowing to cancel the operation.</param>
        public IEnumerable<ISearchResultItem> Execute(CancellationToken cancellationToken)
        {
            // Both collections compare paths case-insensitively, so paths differing only in case
            // count as one folder. resultsPaths holds paths already yielded; pendingResults holds
            // not-connected items that are held back until the end.
            HashSet<string> resultsPaths = new HashSet<string>(CaseInsensitiveEqualityComparer.Instance);
            Dictionary<string, DatabaseDirectorySearchResultItem> pendingResults = new Dictionary<string, DatabaseDirectorySearchResultItem>(CaseInsensitiveEqualityComparer.Instance);

            foreach (IDopFolder folder in query)
            {
                // On cancellation the iteration stops at once, and pending not-connected items are
                // never returned.
                if (cancellationToken.IsCancellationRequested)
                {
                    yield break;
                }

                DatabaseDirectorySearchResultItem resultItem = new DatabaseDirectorySearchResultItem(folder);
                // Blocks here for each folder, for up to the network timeout on network volumes
                // and without limit on local ones.
                resultItem.UpdateAvailability(directoryHelper, cancellationToken);

                // A path that has already been yielded is skipped, so each path is returned at
                // most once.
                if (!resultsPaths.Contains(resultItem.Path))
                {
                    if (resultItem.Availability == DatabaseDirectoryAvailability.NotConnected)
                    {
                        // Only the first not-connected item for a path is kept.
                        if (!pendingResults.ContainsKey(resultItem.Path))
                        {
                            pendingResults.Add(resultItem.Path, resultItem);
                        }
                    }
                    else
                    {
                        // A reachable copy replaces any pending not-connected one. Example: "D:\A"
                        // not connected followed by "d:\a" available yields "d:\a" and drops
                        // "D:\A". NotFound and Timeout items are yielded immediately, just like
                        // Available ones.
                        pendingResults.Remove(resultItem.Path);
                        resultsPaths.Add(resultItem.Path);
                        yield return resultItem;
                    }
                }
            }

            // Not-connected folders come only after every other result.
            foreach (DatabaseDirectorySearchResultItem pendingResult in pendingResults.Values)
            {
                yield return pendingResult;
            }
        }

        #endregion
    }
}
