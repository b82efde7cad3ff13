/*
 * Downloads a chosen set of CAF module files and installs them into the profiles manager's CAF
 * directory. The constructor builds the base modules URI and asks the profiles downloader for an
 * async downloader for the given CAF infos. DownloadAsync starts that downloader. When the
 * downloads complete, the handler moves each successful file into place and registers the new
 * files that match no loaded out-of-date profile. It then sends one analytics record per moved
 * file and raises Completed with those CAF infos and the error messages it gathered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelveNex.Downloader;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;
using Solvanex.Analytics.Converters;
using IFileInfo = PelveNex.Helpers.IFileInfo;

namespace Solvanex.CafManagement
{
    internal class CafsDownloader : ICafsDownloader
    {
        private readonly Uri downloadCenterUri;

        private readonly IProfilesManager profilesManager;

        private readonly IProfilesDownloader profilesDownloader;

        private readonly IFileDownloaderAsync fileDownloader;

        private readonly Analytics.Interfaces.IAnalyticsService analyticsService;

        private readonly IFileHelper fileHelper;

        /// <summary>
        /// Used only to fill the "Method" value of the analytics records.
        /// </summary>
        private readonly CafInstallOrigin origin;

        /// <summary>
        /// Set by DownloadAsync and cleared by the completion handler; a second DownloadAsync
        /// before then throws.
        /// </summary>
        private bool isDownloading;

        /// <summary>
        /// Set only by Cancel and exposed through IsCancelled; nothing here clears it.
        /// </summary>
        private bool isCancelled;

        internal CafsDownloader(
            [NotNull] IProfilesManager profilesManager,
            [NotNull] IProfilesDownloader profilesDownloader,
            [NotNull] Analytics.Interfaces.IAnalyticsService analyticsService,
            [NotNull] IFileHelper fileHelper,
            [NotNull] IEnumerable<ICafInfos> cafInfos,
            CafInstallOrigin origin)
        {
            // This default host is replaced in ComputeCafsBaseUri when a preprod server setting is
            // present.
            downloadCenterUri = new Uri("http://download-center.example/");

            this.profilesManager = profilesManager;
            this.profilesDownloader = profilesDownloader;
            this.analyticsService = analyticsService;
            this.fileHelper = fileHelper;
            this.origin = origin;

            // Must follow the assignment of downloadCenterUri, which ComputeCafsBaseUri reads.
            var uri = ComputeCafsBaseUri();

            // The async downloader is built once, here, so Progression can be read before
            // DownloadAsync is called.
            fileDownloader = this.profilesDownloader.DownloadAsync(uri, cafInfos);
        }

        public event CafDownloadCompletedHandler Completed;

        public bool IsCancelled => isCancelled;

        public IFilesDownloadProgression Progression => fileDownloader.Progression;

        public void DownloadAsync()
        {
            if (isDownloading)
            {
                throw new InvalidOperationException("Download already in progress");
            }

            Log.Helper.Profiles().Debug("Start cafs download");

            isDownloading = true;
            // Subscribing before Download means a completion raised during the Download call is
            // not missed.
            fileDownloader.DownloadsCompleted += OnDownloadsCompleted;
            fileDownloader.Download();
        }

        public void Cancel()
        {
            isCancelled = true;
            fileDownloader.Cancel();
        }

        private void OnDownloadsCompleted(IDownloadStatus downloadStatus)
        {
            // Unsubscribing first makes the handler run once per DownloadAsync call.
            fileDownloader.DownloadsCompleted -= OnDownloadsCompleted;

            Log.Helper.Profiles().Debug("Cafs download completed");
            InstallCafs(downloadStatus.Items);
            // The flag is cleared only after InstallCafs has raised Completed, so a Completed
            // handler that calls DownloadAsync gets the InvalidOperationException.
            isDownloading = false;
        }

        /// <summary>
        /// Moved files are collected in destinationCafs, and one message per failed or unmovable
        /// item goes to errorMessages.
        /// </summary>
        private void InstallCafs(IEnumerable<IDownloadItem> items)
        {
            var destinationCafs = new List<string>();
            var errorMessages = new List<string>();

            foreach (var item in items)
            {
                if (item.State == DownloadItemState.Succeed)
                {
                    // The name comes from the source URL path; for example, a source ending in
                    // /Modules/ABC_12.caf installs as ABC_12.caf.
                    var fileName = Path.GetFileName(item.Source.AbsolutePath);
                    try
                    {
                        var destinationCaf = Path.Combine(profilesManager.ProfilesConfig.CafFilesDirectory, fileName);
                        // A file that is not yet installed is moved in directly.
                        if (!fileHelper.TryExists(destinationCaf))
                        {
                            fileHelper.MoveFile(item.Destination, destinationCaf, true);
                            destinationCafs.Add(destinationCaf);
                        }
                        else
                        {
                            var downloadedCaf = fileHelper.GetFileInfo(item.Destination);
                            var installedCaf = fileHelper.GetFileInfo(destinationCaf);
                            // Only the size is compared. A downloaded file of the same size as the
                            // installed one is not moved, so it is neither registered nor
                            // reported.
                            if (downloadedCaf.Length != installedCaf.Length)
                            {
                                try
                                {
                                    fileHelper.MoveFile(item.Destination, destinationCaf, true);
                                    destinationCafs.Add(destinationCaf);
                                }
                                catch (IOException)
                                {
                                    // Failing to replace an installed file gives the "already
                                    // exists" message, not the general one below.
                                    errorMessages.Add(string.Format(Properties.Resources.DownlodedFileAlreadyExists, fileName));
                                }
                            }
                        }
                    }
                    catch (IOException)
                    {
                        // Any other IOException, such as one from the first move or the file info
                        // lookups, gives the general error message.
                        errorMessages.Add(string.Format(Properties.Resources.UnexpectedErrorWhileDownloading, fileName));
                    }
                    finally
                    {
                        // Runs for every successful item, so the temporary download is cleared
                        // whether or not it was moved.
                        fileHelper.TryDeleteFile(item.Destination);
                    }
                }
                else
                {
                    // Failed items contribute the downloader's own error message.
                    errorMessages.Add(item.Error.Message);
                }
            }

            // Keyed by installed path, so the registration filter and the analytics both work from
            // the same file-to-info mapping.
            var cafsInfosFromFiles = GetCafsInfosFromFiles(destinationCafs);
            // ToArray runs the lazy filter once, before both Any and the registration use its
            // result.
            var cafsToRegister = GetCafsToRegister(cafsInfosFromFiles).ToArray();
            if (cafsToRegister.Any())
            {
                Log.Helper.Profiles().Info("Installed cafs: {0}", profilesManager.CountProfiles);
                Log.Helper.Profiles().Info("Install new profiles: {0}", string.Join(", ", cafsToRegister));
                profilesManager.AddCafsFromFiles(cafsToRegister);
                Log.Helper.Profiles().Info("New profiles installed");
            }

            // Analytics and Completed cover every moved file, including those the filter kept out
            // of registration.
            SendAnalytics(cafsInfosFromFiles.Values);

            RaiseCompleted(errorMessages, cafsInfosFromFiles.Values);
        }

        /// <summary>
        /// Maps each installed path to the first available CAF whose IsSame accepts the base name:
        /// the extension is dropped and everything from the first underscore is cut, so ABC_12.caf
        /// is looked up as ABC. The value is null when no available CAF matches.
        /// </summary>
        private IDictionary<string, ICafInfos> GetCafsInfosFromFiles(IEnumerable<string> destinationCafs)
        {
            var cafsInfosFromFiles = new Dictionary<string, ICafInfos>();
            foreach (var cafFullPath in destinationCafs)
            {
                var cafFileName = Path.GetFileNameWithoutExtension(cafFullPath);
                var indexOfDownloadCodeSeparator = cafFileName.IndexOf('_');
                if (indexOfDownloadCodeSeparator != -1)
                {
                    cafFileName = cafFileName.Substring(0, indexOfDownloadCodeSeparator);
                }

                cafsInfosFromFiles.Add(cafFullPath, profilesDownloader.AvailableCafs.FirstOrDefault(x => x.IsSame(cafFileName)));
            }

            return cafsInfosFromFiles;
        }

        private IEnumerable<string> GetCafsToRegister(IDictionary<string, ICafInfos> cafsInfos)
        {
            // Loaded profiles are read once, before the loop over the downloaded files.
            var loadedProfiles =
                profilesManager.OutOfDateProfiles.Where(x => x.IsLoaded)
                               .ToArray();

            foreach (var cafFullPath in cafsInfos.Keys)
            {
                // A file is registered only when its CAF info matches none of the loaded
                // out-of-date profiles by Id.
                if (loadedProfiles.All(x => !cafsInfos[cafFullPath].IsSame(x.Id)))
                {
                    yield return cafFullPath;
                }
            }
        }

        private void SendAnalytics(IEnumerable<ICafInfos> downloadedCafs)
        {
            // The origin enum is turned into its description text; the method is null if the
            // converter returns null.
            var method = EnumDescriptionConverter.ConvertValue(origin, null)?.ToString();
            foreach (var cafInfo in downloadedCafs)
            {
                var values = new Dictionary<string, object>
                {
                    {"CAF ID", cafInfo.CafId},
                    {"Body maker", cafInfo.Body?.Brand},
                    {"Body model", cafInfo.Body?.Name},
                    {"Lens", cafInfo.LensName},
                    {"Method", method}
                };
                analyticsService.TrackValues("New module installed", values);
            }
        }

        private Uri ComputeCafsBaseUri()
        {
            var uri = downloadCenterUri;
            // A non-empty preprod setting replaces the whole host.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.PreprodServer))
            {
                uri = new Uri(Properties.Settings.Default.PreprodServer);
            }

            return new Uri(uri, "/Modules/");
        }

        private void RaiseCompleted(IEnumerable<string> errors, IEnumerable<ICafInfos> cafs)
        {
            var handler = Completed;
            if (handler != null)
            {
                handler(this, cafs, errors);
            }
        }
    }
}
