using System.Collections.ObjectModel;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// Result of a download run: every item, in the order they finished.
    /// </summary>
    public interface IDownloadStatus
    {
        bool HasError { get; }

        ReadOnlyCollection<IDownloadItem> Items { get; }
    }
}
