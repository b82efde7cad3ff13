/*
 * Runs the application's background self-update through a Squirrel update manager. When the
 * service closes, it also handles the registry handler's marker file, which needs administrator
 * rights. InitService subscribes to application start and to the auto-update preference, and
 * either one can start a timer. Each timer tick calls Update, which checks, downloads and applies
 * releases and raises the download and install events as it goes. An AutoResetEvent lets only one
 * tick run Update at a time. CloseService unsubscribes and stops the timer. If the marker file
 * exists, it relaunches the named process elevated and writes the new version into the uninstall
 * registry entry.
 */
namespace Solvanex.ApplicationUpdate
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preferences;
    using PelveNex;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.Logger.Extension;
    using PelveNex.UI.Serialization;
    using Solvanex.ApplicationUpdate.Interfaces;
    using Solvanex.ApplicationUpdate.Upgraders;
    using LandeZa.OpticsPro.UI.UACPopup;
    using PostSharp.Patterns.Contracts;
    using Squirrel;

    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApplicationUpdateService : IApplicationUpdateService
    {
        /// <summary>
        /// Number of tries Update makes on each tick; only the last try asks for full packages
        /// instead of deltas.
        /// </summary>
        private const int MaxUpdateAttempt = 3;

        /// <summary>
        /// Starts signalled so the first tick can enter. WaitOne resets it and TimerUpdate's
        /// finally block sets it again, so it acts as a non-blocking single-entry gate around
        /// Update.
        /// </summary>
        private readonly AutoResetEvent updateEvent = new AutoResetEvent(true);

        private readonly IAppStartupService startupService;
        private readonly IUISettings appSettings;
        private readonly IAdministratorHandler administratorHandler;
        private readonly IDopUninstallRegistryHandler dopUninstallRegistryHandler;

        private readonly IApplicationUpdateSettingsUpgrader settingUpgrader;
        private readonly IDopProductDescription dopProductDescription;
        /// <summary>
        /// Deployment setting that works alongside the user's PrefsAutoUpdate preference; the timer
        /// runs only when both are true.
        /// </summary>
        private readonly bool enableAutoUpdate;
        /// <summary>
        /// Seconds between checks. EnableAutoUpdate multiplies it by 1000 for the timer, so 3600
        /// gives a period of 3,600,000 ms.
        /// </summary>
        private readonly uint autoUpdateInterval;
        private readonly UpdateManagerFactory updateManagerFactory;

        private readonly string updateUrl;
        private readonly string nugetId;

        /// <summary>
        /// Root folder for installed updates; IsNewUpdateStarted also looks for this path in the
        /// running assembly's location.
        /// </summary>
        private readonly string updatePath;
        private readonly string releaseNotesPath;
        private bool newUpdateDownloaded;
        private bool newUpdateInstalled;

        private Timer autoUpdateTimer;

        /// <summary>
        /// Builds the update manager for one Update call from the server URL or path, the package
        /// id and the root folder.
        /// </summary>
        public delegate IUpdateManager UpdateManagerFactory(string urlOrPath, string applicationName, string rootDirectory);

        /// <summary>
        /// Used by MEF composition. It reads the enable flag and interval from the assembly
        /// settings and passes a factory that creates a Squirrel UpdateManager.
        /// </summary>
        [ImportingConstructor]
        public ApplicationUpdateService(IApplicationPaths applicationPaths, IAppStartupService startupService, IUISettings appSettings, IAdministratorHandler administratorHandler, IDopUninstallRegistryHandler dopUninstallRegistryHandler, IApplicationUpdateSettingsUpgrader settingUpgrader, IDopProductDescription dopProductDescription) :
            this(applicationPaths, startupService, appSettings, administratorHandler, dopUninstallRegistryHandler, settingUpgrader, dopProductDescription, Solvanex.ApplicationUpdate.Properties.Settings.Default.EnableAutoUpdate, Solvanex.ApplicationUpdate.Properties.Settings.Default.AutoUpdateInterval, (urlOrPath, applicationName, rootDirectory) => new UpdateManager(urlOrPath, applicationName, rootDirectory))
        {
        }

        /// <summary>
        /// Takes the enable flag, interval and update manager factory as arguments, while the
        /// server URL and package id are still read from settings. The release note path is
        /// computed once here, so a later change of UI culture does not affect it.
        /// </summary>
        internal ApplicationUpdateService([NotNull] IApplicationPaths applicationPaths, [NotNull] IAppStartupService startupService,
            [NotNull] IUISettings appSettings, [NotNull] IAdministratorHandler administratorHandler, [NotNull] IDopUninstallRegistryHandler dopUninstallRegistryHandler,
            [NotNull] IApplicationUpdateSettingsUpgrader settingUpgrader, [NotNull] IDopProductDescription dopProductDescription, [NotNull] bool enableAutoUpdate,
            [NotNull] uint autoUpdateInterval, [NotNull] UpdateManagerFactory updateManagerFactory)
        {
            this.startupService = startupService;
            this.appSettings = appSettings;
            this.administratorHandler = administratorHandler;
            this.dopUninstallRegistryHandler = dopUninstallRegistryHandler;
            this.updateUrl = Properties.Settings.Default.UpdateServerUrl;
            this.nugetId = Properties.Settings.Default.NugetPackageId;
            this.updatePath = applicationPaths.UpdatePath;
            this.settingUpgrader = settingUpgrader;
            this.dopProductDescription = dopProductDescription;
            this.enableAutoUpdate = enableAutoUpdate;
            this.autoUpdateInterval = autoUpdateInterval;
            this.updateManagerFactory = updateManagerFactory;

            Log.Helper.ApplicationUpdate().Debug("Update folder is set to {0}", this.updatePath);
            Log.Helper.ApplicationUpdate().Debug("Update url is set to {0}", this.updateUrl);
            Log.Helper.ApplicationUpdate().Debug("Update enable = {0}", this.enableAutoUpdate);

            this.releaseNotesPath = this.GetReleaseNotePath(applicationPaths);
        }

        /// <summary>
        /// True when the upgrader reports an upgrade from an older version and the executing
        /// assembly's location contains the update folder path. This is a substring test, not a
        /// path comparison.
        /// </summary>
        public bool IsNewUpdateStarted => this.settingUpgrader.HasUpgradedVersion && Assembly.GetExecutingAssembly().Location.Contains(this.updatePath);

        public string ReleaseNotePath => this.releaseNotesPath;

        public event Action<bool> NewUpdateDownloaded;

        public event Action<bool> NewUpdateInstalled;

        /// <summary>
        /// Set only by Update, which runs on the timer's thread-pool thread, so NewUpdateDownloaded
        /// handlers run there too. The event fires only when the value actually changes.
        /// </summary>
        public bool IsNewUpdateDownloaded
        {
            get
            {
                return this.newUpdateDownloaded;
            }

            private set
            {
                if (this.newUpdateDownloaded != value)
                {
                    this.newUpdateDownloaded = value;
                    this.NewUpdateDownloaded?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Same pattern as IsNewUpdateDownloaded; it is set after ApplyReleases returns.
        /// </summary>
        public bool IsNewUpdateInstalled
        {
            get
            {
                return this.newUpdateInstalled;
            }

            private set
            {
                if (this.newUpdateInstalled != value)
                {
                    this.newUpdateInstalled = value;
                    this.NewUpdateInstalled?.Invoke(value);
                }
            }
        }

        public bool CanCloseService()
        {
            return true;
        }

        /// <summary>
        /// Removes InitService's subscriptions before stopping the timer, so neither handler can
        /// create a new timer afterwards. Disposing the timer does not wait for a tick that is
        /// already running Update.
        /// </summary>
        public void CloseService()
        {
            this.appSettings.AutoUpdateChanged -= this.OnAutoUpdateChanged;
            this.startupService.ApplicationStarted -= this.OnApplicationStarted;

            this.DisableAutoUpdate();

            var fileName = this.dopUninstallRegistryHandler.SyncInstallationUpdateFilePath;

            // The elevated step runs only when auto-update is enabled in configuration and the
            // handler's marker file exists.
            if (this.enableAutoUpdate && SingletonProviderBase<FileHelper, FileHelper>.Instance.TryExists(fileName))
            {
                this.ShowUacDialogAndChangeRegistry(fileName);
            }
        }

        /// <summary>
        /// Only subscribes here; no check runs until ApplicationStarted or AutoUpdateChanged fires.
        /// </summary>
        public void InitService()
        {
            this.startupService.ApplicationStarted += this.OnApplicationStarted;
            this.appSettings.AutoUpdateChanged += this.OnAutoUpdateChanged;
        }

        /// <summary>
        /// Starts the timer only when both the user preference and the configuration flag allow it.
        /// </summary>
        public void OnApplicationStarted()
        {
            if (this.appSettings.PrefsAutoUpdate)
            {
                if (this.enableAutoUpdate)
                {
                    this.EnableAutoUpdate();
                }
            }
        }

        /// <summary>
        /// Turning the preference on starts the timer only if configuration also allows it. Every
        /// other combination stops it, and stopping when no timer exists does nothing.
        /// </summary>
        private void OnAutoUpdateChanged(bool autoUpdateEnabled)
        {
            if (autoUpdateEnabled && this.enableAutoUpdate)
            {
                this.EnableAutoUpdate();
            }
            else
            {
                this.DisableAutoUpdate();
            }
        }

        private void EnableAutoUpdate()
        {
            // A due time of 0 makes the first check run immediately on a thread-pool thread, then
            // every autoUpdateInterval seconds.
            this.autoUpdateTimer = new Timer(this.TimerUpdate, null, 0, this.autoUpdateInterval * 1000);
        }

        private void DisableAutoUpdate()
        {
            // The null-conditional call lets this run when no timer was ever created.
            this.autoUpdateTimer?.Dispose();

            this.autoUpdateTimer = null;
        }

        private void TimerUpdate(object data)
        {
            // Zero timeout: if another tick is still inside Update, this tick returns at once
            // instead of queueing behind it.
            if (this.updateEvent.WaitOne(0))
            {
                try
                {
                    this.Update();
                }
                catch (Exception ex)
                {
                    // Catches failures outside Update's own retry loop, such as from
                    // CheckUpdateFolder or from creating the manager, so they are logged rather
                    // than thrown on the timer thread.
                    Log.Helper.ApplicationUpdate().Error(ex, "Error while updating application");
                }
                finally
                {
                    // Runs on every path so that the next tick can enter.
                    this.updateEvent.Set();
                }
            }
        }

        /// <summary>
        /// Reads the UpdateStructure serialized in the marker file and relaunches its Process with
        /// administrator rights, passing its Version. It then records that version in the uninstall
        /// registry entry.
        /// </summary>
        private void ShowUacDialogAndChangeRegistry(string fileName)
        {
            var infos = SerializationHelper.Deserialize<UpdateStructure>(File.ReadAllText(fileName), null);

            // If the process file named in the marker no longer exists, the marker is deleted and
            // nothing is relaunched.
            if (!SingletonProviderBase<FileHelper, FileHelper>.Instance.TryExists(infos.Process))
            {
                SingletonProviderBase<FileHelper, FileHelper>.Instance.TryDeleteFile(fileName);
                return;
            }

            if (this.administratorHandler.IsUacPromptEnabled())
            {
                // ShowDialog blocks, so the popup is closed before the elevated relaunch is
                // requested.
                var promptForAuthWindow = new UACPopupWindow();

                promptForAuthWindow.ShowDialog();
            }

            this.administratorHandler.RelaunchProcessAsAdministrator(infos.Process, infos.Version);

            // The marker is deleted only after the registry write succeeds. If the write throws
            // RestrictedPermissionsException, the file stays, and the next CloseService that finds
            // it repeats the relaunch.
            try
            {
                Log.Helper.ApplicationUpdate().Debug("Version Registry Key : {0}", infos.Version);
                this.dopUninstallRegistryHandler.UpdateDopUninstallRegistryKeyVersion(infos.Version);
                SingletonProviderBase<FileHelper, FileHelper>.Instance.TryDeleteFile(fileName);
            }
            catch (RestrictedPermissionsException ex)
            {
                Log.Helper.ApplicationUpdate().Error(ex, "Didn't change value of the key");
            }
        }

        private string GetReleaseNotePath(IApplicationPaths applicationPaths)
        {
            // With a French UI culture this gives ExecutablePath\ReleaseNotes\Content.fr.md; the
            // file's existence is not checked.
            string noteForm = Path.Combine(applicationPaths.ExecutablePath, "ReleaseNotes");
            string language = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            return Path.Combine(noteForm, $"Content.{language}.md");
        }

        private void CheckUpdateFolder(string folder)
        {
            SingletonProviderBase<DirectoryHelper, DirectoryHelper>.Instance.TryCreateDirectory(folder);
            // Windows users may not have the privilege to write in the appData folder
            // To fix this problem, we need to give privilege to write in the updateFolder
            var directoryInfo = new DirectoryInfo(folder);
            var dSecurity = directoryInfo.GetAccessControl();
            var currentUser = System.Security.Principal.WindowsIdentity.GetCurrent().User;
            // The three-argument rule carries no inheritance flags, so it is set on the folder
            // itself rather than being inherited by files and subfolders created in it.
            dSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(currentUser,
                System.Security.AccessControl.FileSystemRights.FullControl,
                System.Security.AccessControl.AccessControlType.Allow));
            directoryInfo.SetAccessControl(dSecurity);
        }

        /// <summary>
        /// Ensures the folder exists with write access, then makes up to MaxUpdateAttempt tries
        /// with a single update manager. A try returns when there is nothing newer or when the
        /// install succeeds; only an exception moves on to the next try.
        /// </summary>
        private void Update()
        {
            this.CheckUpdateFolder(this.updatePath);

            using (var updateManager = this.updateManagerFactory(this.updateUrl, this.nugetId, this.updatePath))
            {
                for (var i = 1; i <= MaxUpdateAttempt; ++i)
                {
                    // Attempts 1 and 2 allow delta packages; attempt 3 sets ignoreDelta so that
                    // full packages are used.
                    var ignoreDelta = i >= MaxUpdateAttempt;

                    try
                    {
                        // Result blocks the timer thread, and a faulted task surfaces as an
                        // AggregateException that is caught below.
                        var updateInfo = updateManager.CheckForUpdate(ignoreDelta).Result;
                        if (updateInfo == null)
                        {
                            Log.Helper.ApplicationUpdate().Error("No update available");
                            return;
                        }

                        if (updateInfo.ReleasesToApply.Any() == false)
                        {
                            Log.Helper.ApplicationUpdate().Debug("No new update available");
                            return;
                        }

                        if (updateInfo.FutureReleaseEntry.Version.Version <= dopProductDescription.ProductVersion)
                        {
                            Log.Helper.ApplicationUpdate().Debug("Same or lower Version");
                            return;
                        }

                        Log.Helper.ApplicationUpdate().Debug("{0} release(s) will be downloaded and applied", updateInfo.ReleasesToApply.Count);

                        foreach (var releaseEntry in updateInfo.ReleasesToApply)
                        {
                            Log.Helper.ApplicationUpdate().Debug("{0} (Size={1} bytes) (Delta={2})", releaseEntry.Filename, releaseEntry.Filesize, releaseEntry.IsDelta);
                        }

                        updateManager.DownloadReleases(updateInfo.ReleasesToApply).Wait();
                        Log.Helper.ApplicationUpdate().Debug("Download finished");
                        // Raised before ApplyReleases, so listeners hear of the download even if
                        // applying then fails. A later try finds the flag already true and raises
                        // nothing.
                        this.IsNewUpdateDownloaded = true;

                        // ApplyReleases returns the folder of the new version, which is logged
                        // below.
                        var updatedPath = updateManager.ApplyReleases(updateInfo).Result;
                        Log.Helper.ApplicationUpdate().Debug("New update {0} installed in {1}", updateInfo.FutureReleaseEntry.Version.Version, updatedPath);
                        this.IsNewUpdateInstalled = true;

                        return;
                    }
                    catch (Exception ex)
                    {
                        // Logs the attempt number, for example "Attempt 2 on 3". After the third
                        // failure the loop ends and the method returns.
                        Log.Helper.ApplicationUpdate().Error(ex, "An exception occured while trying to update the application (Server:{0} / Id:{1}). Attempt {2} on {3}", this.updateUrl, this.nugetId, i, MaxUpdateAttempt);
                    }
                }
            }
        }
    }
}
