/*
 * Exposes one file's download progress as received and expected byte counts, a percentage, and a
 * change event.
 */
using System;

namespace PelveNex.Downloader
{
    /// <summary>
    /// Progress of one file.
    /// </summary>
    public interface IDownloadItemProgression
    {
        event Action<int> ProgressionChanged;

        int ProgressPercentage { get; }

        long BytesReceived { get; }

        long TotalBytesToReceive { get; }
    }
}
