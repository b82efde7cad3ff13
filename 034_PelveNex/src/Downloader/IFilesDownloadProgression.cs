using System;

namespace PelveNex.Downloader
{
    /// <summary>
    /// Overall progress of a run of files, plus the file being downloaded.
    /// </summary>
    public interface IFilesDownloadProgression
    {
        event Action<int> ProgressionChanged;

        event Action<PelveNex.Interfaces.IDownloadItem> CurrentFileChanged;

        int ProgressPercentage { get; }

        IDownloadItemProgression CurrentFileProgression { get; }
    }
}
