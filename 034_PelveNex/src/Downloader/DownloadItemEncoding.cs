namespace PelveNex.Downloader
{
    /// <summary>
    /// Content-Encoding of a downloaded body.
    /// </summary>
    public enum DownloadItemEncoding
    {
        None,
        GZip,
        Deflate,
    }
}
