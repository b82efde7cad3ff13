/*
 * Refreshes the CAF list database in the background. UpdateAsync queues Update on the task factory
 * helper. Update asks the update web service whether a list newer than the profiles manager's
 * current version exists, downloads it from the returned URL and passes the downloaded file to the
 * profiles manager. Only one update runs at a time: a run that finds updateLock held returns at
 * once and raises nothing. Every other run raises Updated with true only when the profiles manager
 * accepted the new file, and with false when no update was found, a step failed or an exception
 * was caught.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.Downloader;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.CafManagement
{
    /// <summary>
    /// The shared creation policy gives all importers one instance, so updateLock serialises
    /// updates requested from anywhere through the container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CafListUpdater : ICafListUpdater
    {
        private readonly object updateLock;

        private readonly IProfilesManager profilesManager;

        private readonly ICheckForUpdates checkForUpdateWebServiceClient;

        private readonly IFileDownloader fileDownloader;

        private readonly ITaskFactoryHelper taskFactoryHelper;

        /// <summary>
        /// The container path uses FileDownloader.Instance; the internal constructor accepts any
        /// downloader in its place.
        /// </summary>
        [ImportingConstructor]
        public CafListUpdater(IProfilesManager profilesManager, ICheckForUpdates checkForUpdates, ITaskFactoryHelper taskFactoryHelper)
            : this(profilesManager, checkForUpdates, FileDownloader.Instance, taskFactoryHelper)
        {
        }

        internal CafListUpdater([NotNull] IProfilesManager profilesManager, [NotNull] ICheckForUpdates checkForUpdateWebServiceClient, [NotNull] IFileDownloader fileDownloader, [NotNull] ITaskFactoryHelper taskFactoryHelper)
        {
            this.profilesManager = profilesManager;
            this.checkForUpdateWebServiceClient = checkForUpdateWebServiceClient;
            this.fileDownloader = fileDownloader;
            this.taskFactoryHelper = taskFactoryHelper;

            updateLock = new object();
        }

        public event Action<bool> Updated;

        /// <summary>
        /// Returns as soon as the work is queued, so Updated is raised from the task the helper
        /// starts, not from the caller.
        /// </summary>
        public void UpdateAsync()
        {
            taskFactoryHelper.StartNew(Update);
        }

        private void Update()
        {
            var isCafListUpdated = false;
            // TryEnter without a timeout never waits: an overlapping request is dropped rather
            // than queued behind the running one.
            if (Monitor.TryEnter(updateLock))
            {
                try
                {
                    string downloadUrl;
                    if (CheckCafListForUpdate(out downloadUrl))
                    {
                        string destination;
                        if (TryDownloadCafList(downloadUrl, out destination))
                        {
                            // The flag reaches true only here, so a found but failed download
                            // leaves it false.
                            isCafListUpdated = profilesManager.UpdateProfilesList(destination);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the check, the download or the profiles manager is logged
                    // as a warning and leaves the result false.
                    Log.Helper.Profiles().Warn(ex, "Failed to update the CAF list database file.");
                }
                finally
                {
                    // The lock is released before the event is raised, so Updated handlers never
                    // run while it is held.
                    Monitor.Exit(updateLock);
                }

                RaiseUpdated(isCafListUpdated);
            }
        }

        /// <summary>
        /// Returns true only when the service answers NoError; downloadUrl is meaningful only in
        /// that case.
        /// </summary>
        private bool CheckCafListForUpdate(out string downloadUrl)
        {
            downloadUrl = null;

            string currentCafListVersion;
            try
            {
                currentCafListVersion = profilesManager.ProfilesListVersion.ToString();
            }
            catch (Exception ex)
            {
                // An unreadable current version does not stop the check; the query still goes out
                // with the fallback version below.
                Log.Helper.Profiles().Warn(ex, "CAF list update error: invalid version, fallback to the default one.");
                currentCafListVersion = "0.0.0.0";
            }

            string newCafListVersion;
            CheckForUpdateResult findResult;
            try
            {
                findResult = checkForUpdateWebServiceClient.FindUpdate("CAFList110", currentCafListVersion, out newCafListVersion, out downloadUrl);
            }
            catch (System.Net.WebException ex)
            {
                Log.Helper.Profiles().Info(ex, "Failed to contact the web-service to retrieve any information about the new CAF list.");
                return false;
            }

            // Having no update is the normal outcome, so it returns quietly without logging an
            // error.
            if (findResult == CheckForUpdateResult.NoUpdateFound)
            {
                return false;
            }

            if (findResult != CheckForUpdateResult.NoError)
            {
                Log.Helper.Profiles().Error("The CAF list update web-service returned the error '{0}'.", findResult);
                return false;
            }

            Log.Helper.Profiles().Info("The new version '{0}' of the CAF list is found. The current version is '{1}'.", newCafListVersion, currentCafListVersion);

            return true;
        }

        /// <summary>
        /// Returns false on a malformed URL string or a download error; on success, destination
        /// holds the path of the downloaded file.
        /// </summary>
        private bool TryDownloadCafList(string downloadUrl, out string destination)
        {
            destination = null;
            Uri uri;
            try
            {
                uri = new Uri(downloadUrl);
            }
            catch (Exception ex)
            {
                Log.Helper.Profiles().Error(ex, "Invalid URL to download the CAF list: {0}.", downloadUrl);
                return false;
            }

            // A single URI is downloaded, so the first item carries both the error and the
            // destination.
            var result = fileDownloader.Download(uri);
            if (result.HasError)
            {
                Log.Helper.Profiles().Error("CAf list download error: {0}", result.Items[0].Error);
                return false;
            }

            destination = result.Items[0].Destination;
            return true;
        }

        private void RaiseUpdated(bool isCafListUpdated)
        {
            // Copying the delegate first means a handler removed on another thread cannot leave a
            // null to invoke.
            var handler = Updated;
            if (handler != null)
            {
                handler(isCafListUpdated);
            }
        }
    }
}
