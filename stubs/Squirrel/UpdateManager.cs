// Stand-in for Squirrel.Windows' UpdateManager: only the members 105 calls. It reads the feed's
// RELEASES file (a folder or an http URL), downloads packages into <rootDirectory>/packages and
// applies a full package by unpacking its lib/<framework>/ files into <rootDirectory>/app-<version>.
// Delta packages are not rebuilt here (ApplyReleases throws), and no setup hooks are run.
namespace Squirrel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;

    public class UpdateManager : IUpdateManager
    {
        private readonly string urlOrPath;
        private readonly string applicationName;
        private readonly string rootDirectory;

        public UpdateManager(string urlOrPath, string applicationName = null, string rootDirectory = null)
        {
            this.urlOrPath = urlOrPath.TrimEnd('/', '\\');
            this.applicationName = applicationName;
            // Without rootDirectory the stub uses the program's own folder, unlike Squirrel, which
            // defaults to a folder named after the application under the user's local application
            // data.
            this.rootDirectory = rootDirectory ?? AppDomain.CurrentDomain.BaseDirectory;
        }

        private string PackagesDirectory => Path.Combine(this.rootDirectory, "packages");

        private bool IsHttp => this.urlOrPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || this.urlOrPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The progress callback is never called here, unlike Squirrel, which reports percentages
        /// as it works.
        /// </summary>
        public Task<UpdateInfo> CheckForUpdate(bool ignoreDeltaUpdates = false, Action<int> progress = null)
        {
            return Task.Run(() =>
            {
                string remote;
                if (this.IsHttp)
                {
                    using (var client = new WebClient())
                    {
                        remote = client.DownloadString(this.urlOrPath + "/RELEASES");
                    }
                }
                else
                {
                    remote = File.ReadAllText(Path.Combine(this.urlOrPath, "RELEASES"));
                }

                var localFile = Path.Combine(this.PackagesDirectory, "RELEASES");
                var local = File.Exists(localFile) ? this.Parse(File.ReadAllText(localFile)) : new List<ReleaseEntry>();
                var remoteEntries = this.Parse(remote);

                var current = local.Where(x => !x.IsDelta).OrderBy(x => x.Version).LastOrDefault();
                var future = remoteEntries.Where(x => !x.IsDelta).OrderBy(x => x.Version).LastOrDefault();
                var toApply = new List<ReleaseEntry>();
                if (future != null && (current == null || future.Version.CompareTo(current.Version) > 0))
                {
                    var deltas = remoteEntries.Where(x => x.IsDelta && x.Version.CompareTo(current?.Version ?? future.Version) > 0).OrderBy(x => x.Version).ToList();
                    toApply = ignoreDeltaUpdates || current == null || deltas.Count == 0 ? new List<ReleaseEntry> { future } : deltas;
                }

                return new UpdateInfo(current, future ?? current, toApply);
            });
        }

        /// <summary>
        /// Downloaded files are not checked against the entry's SHA1 here, unlike Squirrel, which
        /// verifies each package and fails on a mismatch.
        /// </summary>
        public Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload, Action<int> progress = null)
        {
            return Task.Run(() =>
            {
                Directory.CreateDirectory(this.PackagesDirectory);
                foreach (var entry in releasesToDownload)
                {
                    var target = Path.Combine(this.PackagesDirectory, entry.Filename);
                    if (this.IsHttp)
                    {
                        using (var client = new WebClient())
                        {
                            client.DownloadFile(this.urlOrPath + "/" + entry.Filename, target);
                        }
                    }
                    else
                    {
                        File.Copy(Path.Combine(this.urlOrPath, entry.Filename), target, true);
                    }
                }
            });
        }

        public Task<string> ApplyReleases(UpdateInfo updateInfo, Action<int> progress = null)
        {
            return Task.Run(() =>
            {
                var entry = updateInfo.ReleasesToApply.Last();
                if (entry.IsDelta)
                {
                    throw new NotSupportedException("The Squirrel stand-in applies full packages only.");
                }

                var appDirectory = Path.Combine(this.rootDirectory, "app-" + entry.Version);
                using (var package = ZipFile.OpenRead(Path.Combine(this.PackagesDirectory, entry.Filename)))
                {
                    foreach (var file in package.Entries.Where(x => x.FullName.StartsWith("lib/", StringComparison.OrdinalIgnoreCase) && x.Name.Length > 0))
                    {
                        var relative = file.FullName.Substring(file.FullName.IndexOf('/', 4) + 1);
                        var target = Path.Combine(appDirectory, relative);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        file.ExtractToFile(target, true);
                    }
                }

                File.AppendAllText(Path.Combine(this.PackagesDirectory, "RELEASES"), $"{entry.SHA1} {entry.Filename} {entry.Filesize}{Environment.NewLine}");
                return appDirectory;
            });
        }

        /// <summary>
        /// Empty here, while Squirrel's UpdateManager releases the update lock it may hold.
        /// </summary>
        public void Dispose()
        {
        }

        private List<ReleaseEntry> Parse(string releases)
        {
            return releases.Split('\n').Select(ReleaseEntry.ParseReleaseEntry)
                .Where(x => x != null && (this.applicationName == null || string.Equals(x.PackageName, this.applicationName, StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }
    }
}
