/*
 * Keeps the installed CAF modules current as a shared service. InitService hooks the CAF list
 * updater's Updated event, then queues both the registration of the CAFs already on disk and a
 * first module update. Every update first waits on registeringCafsEvent, so it runs only after
 * registration has finished. When automatic updates are on, updateCafsEvent lets one update run at
 * a time. An update takes the token, and it is given back when nothing is out of date, when
 * listing fails, or when the started downloader raises Completed. A CAF list update reporting true
 * queues another update.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.CafManagement
{
    [ServiceInitOrder(110u)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CafsUpdaterService : ICafsUpdaterService
    {
        /// <summary>
        /// Manual reset: once registration sets it, it stays set, so every later update passes
        /// straight through.
        /// </summary>
        private readonly ManualResetEventSlim registeringCafsEvent;

        private readonly ICafListUpdater cafListUpdater;

        private readonly IProfilesManager profilesManager;

        private readonly IProfilesDownloader profilesDownloader;

        private readonly ITaskFactoryHelper taskFactoryHelper;

        private readonly ICafsDownloaderFactory cafsDownloaderFactory;

        /// <summary>
        /// The container path reads this from the AutomaticCafsUpdate setting.
        /// </summary>
        private readonly bool automaticCafsUpdate;

        /// <summary>
        /// Starts signalled so the first update can proceed; each WaitOne consumes the signal until
        /// it is set again.
        /// </summary>
        private readonly AutoResetEvent updateCafsEvent;

        [ImportingConstructor]
        public CafsUpdaterService(
            ICafListUpdater cafListUpdater,
            IProfilesManager profilesManager,
            IProfilesDownloader profilesDownloader,
            ITaskFactoryHelper taskFactoryHelper,
            ICafsDownloaderFactory cafsDownloaderFactory)
            : this(
                cafListUpdater,
                profilesManager,
                profilesDownloader,
                taskFactoryHelper,
                cafsDownloaderFactory,
                Properties.Settings.Default.AutomaticCafsUpdate)
        {
        }

        internal CafsUpdaterService(
            [NotNull]ICafListUpdater cafListUpdater,
            [NotNull]IProfilesManager profilesManager,
            [NotNull]IProfilesDownloader profilesDownloader,
            [NotNull]ITaskFactoryHelper taskFactoryHelper,
            [NotNull]ICafsDownloaderFactory cafsDownloaderFactory,
            bool automaticCafsUpdate)
        {
            registeringCafsEvent = new ManualResetEventSlim(false);
            updateCafsEvent = new AutoResetEvent(true);

            this.cafListUpdater = cafListUpdater;
            this.profilesManager = profilesManager;
            this.profilesDownloader = profilesDownloader;
            this.taskFactoryHelper = taskFactoryHelper;
            this.cafsDownloaderFactory = cafsDownloaderFactory;
            this.automaticCafsUpdate = automaticCafsUpdate;
        }

        public void InitService()
        {
            // Subscribing before queuing the tasks means a list update that finishes early still
            // triggers a module update.
            RegisterEvents();
            RegisterCafsAsync();
            UpdateCafsAsync();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            UnregisterEvents();
            updateCafsEvent.Dispose();
        }

        private void RegisterEvents()
        {
            cafListUpdater.Updated += OnCafListUpdated;
        }

        private void UnregisterEvents()
        {
            cafListUpdater.Updated -= OnCafListUpdated;
        }

        /// <summary>
        /// A list update that changed nothing, or failed, is ignored.
        /// </summary>
        private void OnCafListUpdated(bool isCafListUpdated)
        {
            if (isCafListUpdated)
            {
                UpdateCafsAsync();
            }
        }

        private void RegisterCafsAsync()
        {
            taskFactoryHelper.StartNew(RegisterCafs);
        }

        /// <summary>
        /// Order matters: the CAFs on disk are loaded and the out-of-date ones pruned before
        /// registeringCafsEvent releases the waiting updates.
        /// </summary>
        private void RegisterCafs()
        {
            profilesManager.AddCafsFromDefaultDirectory();
            RemoveOutOfDateCafs();

            Log.Helper.Profiles().Info("{0} CAF files found", profilesManager.CountProfiles);

            registeringCafsEvent.Set();
        }

        /// <summary>
        /// Removes out-of-date profiles that are not loaded and whose NumericId appears among the
        /// allowed profiles; loaded profiles are kept.
        /// </summary>
        private void RemoveOutOfDateCafs()
        {
            var outOfDateProfiles = profilesManager.OutOfDateProfiles.ToArray();
            var profilesToRemove = new System.Collections.Generic.List<IProfile>();
            foreach (var outOfDateProfile in outOfDateProfiles)
            {
                if (!outOfDateProfile.IsLoaded && profilesManager.AllowedProfiles.Any(x => x.NumericId == outOfDateProfile.NumericId))
                {
                    profilesToRemove.Add(outOfDateProfile);
                }
            }

            profilesManager.RemoveProfiles(profilesToRemove, true);
        }

        private void UpdateCafsAsync()
        {
            taskFactoryHelper.StartNew(UpdateCafs);
        }

        private void UpdateCafs()
        {
            // The wait happens even when automatic updates are off, so the early return below
            // never runs before registration ends.
            registeringCafsEvent.Wait();

            if (!automaticCafsUpdate)
            {
                return;
            }

            // Blocks this task until the previous update gives the token back.
            updateCafsEvent.WaitOne();

            try
            {
                var outOfDateCafs = profilesDownloader.OutOfDateCafs.ToArray();

                if (outOfDateCafs.Any())
                {
                    Log.Helper.Profiles().Info("Init downloading of cafs: {0}", string.Join(", ", outOfDateCafs.Select(x => x.Id)));

                    var cafsDownloader = cafsDownloaderFactory.Create(outOfDateCafs, CafInstallOrigin.ModuleUpdate);
                    // The token stays taken until OnCafsDownloaderCompleted sets it. If Create or
                    // DownloadAsync throws, the catch gives it back instead.
                    cafsDownloader.Completed += OnCafsDownloaderCompleted;
                    cafsDownloader.DownloadAsync();
                }
                else
                {
                    // Nothing to download, so the token is returned at once.
                    updateCafsEvent.Set();
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Profiles().Error(ex, "Unable to retrieve list of cafs to update");
                updateCafsEvent.Set();
            }
        }

        private void OnCafsDownloaderCompleted(ICafsDownloader sender, System.Collections.Generic.IEnumerable<ICafInfos> cafs, System.Collections.Generic.IEnumerable<string> errors)
        {
            // Prunes the out-of-date list again now that the new files are registered, then
            // releases the token for the next update.
            RemoveOutOfDateCafs();
            updateCafsEvent.Set();
        }
    }
}
