using System.Collections.Generic;
using PelveNex.Downloader;
using PelveNex.Profiles;

namespace Solvanex.CafManagement
{
    /// <summary>
    /// Raised once the download of a set of CAF files is over: the installed CAFs and the error
    /// messages of the files that failed.
    /// </summary>
    public delegate void CafDownloadCompletedHandler(ICafsDownloader sender, IEnumerable<ICafInfos> cafs, IEnumerable<string> errors);

    /// <summary>
    /// Downloads a set of CAF files, then installs and registers them.
    /// </summary>
    public interface ICafsDownloader
    {
        event CafDownloadCompletedHandler Completed;

        bool IsCancelled { get; }

        IFilesDownloadProgression Progression { get; }

        /// <summary>
        /// Starts the download; throws InvalidOperationException when one is in progress.
        /// </summary>
        void DownloadAsync();

        void Cancel();
    }
}
