using System;
using PelveNex.Downloader;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// Downloads files in the background; DownloadsCompleted reports the whole run.
    /// </summary>
    public interface IFileDownloaderAsync
    {
        event Action<IDownloadStatus> DownloadsCompleted;

        bool IsCancelled { get; }

        IFilesDownloadProgression Progression { get; }

        void Download();

        void Cancel();
    }
}
