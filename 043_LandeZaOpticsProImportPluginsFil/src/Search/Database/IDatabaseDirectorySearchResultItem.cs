/*
 * Extends a file system directory search result with an Availability state and an
 * UpdateAvailability method that takes a directory helper and a cancellation token.
 */
using System.Threading;
using PelveNex.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    public interface IDatabaseDirectorySearchResultItem : IFileSystemDirectorySearchResultItem
    {
        DatabaseDirectoryAvailability Availability { get; }

        void UpdateAvailability(IDirectoryHelper directoryHelper, CancellationToken cancellationToken);
    }
}
