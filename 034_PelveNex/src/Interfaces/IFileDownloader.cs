using System;
using System.Collections.Generic;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// Downloads files one after the other and returns when all are done.
    /// </summary>
    public interface IFileDownloader
    {
        IDownloadStatus Download(System.Uri uri);

        IDownloadStatus Download(IEnumerable<System.Uri> uris);
    }
}
