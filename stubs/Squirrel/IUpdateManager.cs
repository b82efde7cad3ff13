// Stand-in for Squirrel.Windows' IUpdateManager: only the members 105 calls.
namespace Squirrel
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IUpdateManager : IDisposable
    {
        Task<UpdateInfo> CheckForUpdate(bool ignoreDeltaUpdates = false, Action<int> progress = null);

        Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload, Action<int> progress = null);

        Task<string> ApplyReleases(UpdateInfo updateInfo, Action<int> progress = null);
    }
}
