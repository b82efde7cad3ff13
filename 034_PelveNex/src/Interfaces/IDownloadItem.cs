using System;
using PelveNex.Downloader;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// One file to download: where it comes from, the temporary file it lands in, and its outcome.
    /// </summary>
    public interface IDownloadItem
    {
        System.Uri Source { get; }

        /// <summary>
        /// Local file holding the download; null once removed.
        /// </summary>
        string Destination { get; }

        Exception Error { get; }

        DownloadItemState State { get; }

        IDownloadItemProgression Progression { get; }
    }
}
