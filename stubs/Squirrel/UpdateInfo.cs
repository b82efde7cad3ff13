// Stand-in for Squirrel.Windows' UpdateInfo: only the members 105 calls.
namespace Squirrel
{
    using System.Collections.Generic;

    public class UpdateInfo
    {
        public UpdateInfo(ReleaseEntry currentlyInstalledVersion, ReleaseEntry futureReleaseEntry, List<ReleaseEntry> releasesToApply)
        {
            this.CurrentlyInstalledVersion = currentlyInstalledVersion;
            // Taken as given; Squirrel derives it from the releases to apply.
            this.FutureReleaseEntry = futureReleaseEntry;
            this.ReleasesToApply = releasesToApply;
        }

        public ReleaseEntry CurrentlyInstalledVersion { get; }

        public ReleaseEntry FutureReleaseEntry { get; }

        public List<ReleaseEntry> ReleasesToApply { get; }
    }
}
