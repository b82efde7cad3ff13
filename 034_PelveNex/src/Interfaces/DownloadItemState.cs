namespace PelveNex.Interfaces
{
    /// <summary>
    /// Outcome of one downloaded file.
    /// </summary>
    public enum DownloadItemState
    {
        Success,
        Failed,
        /// <summary>
        /// Second name of <see cref="Success"/>, the one the CAF installer reads.
        /// </summary>
        Succeed = Success,
    }
}
