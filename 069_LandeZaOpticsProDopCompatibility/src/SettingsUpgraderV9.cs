/*
 * Carries data forward when upgrading from a version-9 installation. For a previous major version
 * of 9, it moves the database to the default folder and copies custom presets and .caf modules.
 * For older majors it only points the database service at the default path. Copied module ids are
 * kept in upgradedCafIds. When any exist, a one-time ApplicationStarted handler is registered that
 * refreshes modules and sends one analytics event per matching module.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using DopCafManagement = Solvanex.CafManagement;
using Log = PelveNex.Logger.Extension.Log;
using Solvanex.Analytics.Converters;

namespace LandeZa.OpticsPro.DopCompatibility.V9
{
    using Analytics = Solvanex.Analytics.Interfaces;

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SettingsUpgraderV9 : ISettingsUpgrader
    {
        /// <summary>
        /// Lazy, so the database service is created only when an upgrade path first needs it.
        /// </summary>
        private readonly Lazy<IDopDatabaseService> databaseService;
        private readonly IApplicationPaths applicationPaths;
        private readonly IPresetService presetService;
        private readonly IProfilesConfig profilesConfig;
        private readonly Analytics.IAnalyticsService analyticsService;
        private readonly IProfilesDownloader profilesDownloader;
        private readonly IAppStartupService appStartupService;
        private readonly ITaskFactoryHelper taskFactoryHelper;

        /// <summary>
        /// Set by CopyV9Modules and read by PushAnalytics. It is a deferred query over every .caf
        /// name in the source folder, including files skipped because they already existed at the
        /// destination.
        /// </summary>
        private IEnumerable<string> upgradedCafIds;

        [ImportingConstructor]
        public SettingsUpgraderV9(Lazy<IDopDatabaseService> databaseService,
                                  IApplicationPaths applicationPaths,
                                  IPresetService presetService,
                                  IProfilesConfig profilesConfig,
                                  Analytics.IAnalyticsService analyticsService,
                                  IProfilesDownloader profilesDownloader,
                                  IAppStartupService appStartupService,
                                  ITaskFactoryHelper taskFactoryHelper)
        {
            // Each dependency is checked and rejected with ArgumentNullException before any field
            // is set.
            if (databaseService == null)
            {
                throw new ArgumentNullException("databaseService");
            }

            if (applicationPaths == null)
            {
                throw new ArgumentNullException("applicationPaths");
            }

            if (presetService == null)
            {
                throw new ArgumentNullException("presetService");
            }

            if (profilesConfig == null)
            {
                throw new ArgumentNullException("profilesConfig");
            }

            if (analyticsService == null)
            {
                throw new ArgumentNullException("analyticsService");
            }

            if (profilesDownloader == null)
            {
                throw new ArgumentNullException("profilesDownloader");
            }

            if (appStartupService == null)
            {
                throw new ArgumentNullException("appStartupService");
            }

            if (taskFactoryHelper == null)
            {
                throw new ArgumentNullException("taskFactoryHelper");
            }

            this.databaseService = databaseService;
            this.applicationPaths = applicationPaths;
            this.presetService = presetService;
            this.profilesConfig = profilesConfig;
            this.analyticsService = analyticsService;
            this.profilesDownloader = profilesDownloader;
            this.appStartupService = appStartupService;
            this.taskFactoryHelper = taskFactoryHelper;
        }

        /// <summary>
        /// The database path is switched only if the default file now exists or the current file is
        /// gone. If the copy failed while the current file still exists, the current path is kept.
        /// </summary>
        private void UpgradeDatabaseFolder()
        {
            var dbPath = Path.Combine(this.databaseService.Value.DatabaseFolderPath, this.databaseService.Value.DatabaseFileName);
            var v10DbPath = Path.Combine(this.databaseService.Value.DefaultDatabaseFolderPath, this.databaseService.Value.DefaultDatabaseFileName);
            if (dbPath != v10DbPath)
            {
                this.CopyV9DatabaseToV10Folder(dbPath, v10DbPath);
                if (File.Exists(v10DbPath) || !File.Exists(dbPath))
                {
                    this.databaseService.Value.SetDatabaseFullPath(v10DbPath);
                }
            }
        }

        private void CopyV9DatabaseToV10Folder(string currentPath, string defaultV10Path)
        {
            try
            {
                // An existing file at the default path is never overwritten, and nothing happens
                // when the source is missing.
                if (!File.Exists(defaultV10Path) && File.Exists(currentPath))
                {
                    var v10Folder = Path.GetDirectoryName(defaultV10Path);
                    if (!Directory.Exists(v10Folder))
                    {
                        Directory.CreateDirectory(v10Folder);
                    }

                    Log.Helper.DopCompatibility().Info("Copying v9 database to default v10 folder : '{0}'", currentPath);
                    // The main file is copied first. If copying the -wal or -shm file then throws,
                    // the warning is logged, but the main copy remains and UpgradeDatabaseFolder
                    // will still switch to it.
                    File.Copy(currentPath, defaultV10Path);
                    File.Copy(currentPath + "-wal", defaultV10Path + "-wal", true);
                    File.Copy(currentPath + "-shm", defaultV10Path + "-shm", true);
                }
            }
            catch (Exception e)
            {
                Log.Helper.DopCompatibility().Warn(e, "Unable to copy v9 database to default v10 folder : '{0}'", currentPath);
            }
        }

        /// <summary>
        /// Presets are read from the v9 folder under the LandeZa data path and written under the
        /// Presets folder of the Dop data path.
        /// </summary>
        private void CopyV9Presets()
        {
            var v10PresetsFolder = Path.Combine(this.applicationPaths.LocalApplicationDataPathLandeZa, "LandeZa Optics Pro 9", "Presets");
            var v11PresetsFolder = Path.Combine(this.applicationPaths.LocalApplicationDataPathDop, "Presets");

            this.CopyCustomPresetsRecursively(new DirectoryInfo(v10PresetsFolder), new DirectoryInfo(v11PresetsFolder));
        }

        /// <summary>
        /// Files whose destination already exists are skipped. Unreadable (null) and system presets
        /// are skipped as well. A target directory is created only when a preset is actually saved,
        /// and subdirectories are visited even if their target does not exist yet.
        /// </summary>
        private void CopyCustomPresetsRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            if (source.Exists)
            {
                foreach (var fi in source.GetFiles())
                {
                    var destFileName = Path.Combine(target.ToString(), fi.Name);
                    if (!File.Exists(destFileName))
                    {
                        // Each preset is re-saved from its correction settings through the preset
                        // service rather than copied byte for byte.
                        var preset = this.presetService.ReadFromFile(fi.FullName);
                        if (preset != null && !preset.IsSystem)
                        {
                            SingletonProviderBase<DirectoryHelper, DirectoryHelper>.Instance.TryCreateDirectory(target.FullName);
                            this.presetService.SavePreset(preset.CorrectionSettings, destFileName);
                        }
                    }
                }

                foreach (var sourceDirectory in source.GetDirectories())
                {
                    var nextTargetSubDir = new DirectoryInfo(Path.Combine(target.FullName, sourceDirectory.Name));
                    this.CopyCustomPresetsRecursively(sourceDirectory, nextTargetSubDir);
                }
            }
        }

        private void CopyV9Modules()
        {
            var v10ModulesFolder = Path.Combine(this.applicationPaths.LocalApplicationDataPathLandeZa, "LandeZa Optics Pro 9", "Modules");
            if (Directory.Exists(v10ModulesFolder) && this.profilesConfig != null)
            {
                var destFolder = this.profilesConfig.CafFilesDirectory;
                SingletonProviderBase<DirectoryHelper, DirectoryHelper>.Instance.TryCreateDirectory(destFolder);
                // ToArray fixes the file list so that the copy loop and the deferred
                // upgradedCafIds query use the same names.
                var cafFiles = Directory.EnumerateFiles(v10ModulesFolder, "*.caf").ToArray();
                foreach (var cafFile in cafFiles)
                {
                    var fileName = Path.GetFileName(cafFile);
                    var destFile = Path.Combine(destFolder, fileName);
                    if (!File.Exists(destFile))
                    {
                        // A failure is logged per file and the loop moves on to the next .caf.
                        try
                        {
                            Log.Helper.DopCompatibility().Info("Copying caf from v9 folder {0}", cafFile);
                            File.Copy(cafFile, destFile);
                        }
                        catch (Exception e)
                        {
                            Log.Helper.DopCompatibility().Warn(e, "Unable to copy caf from v9 folder {0}", cafFile);
                        }
                    }
                }

                this.upgradedCafIds = cafFiles.Select(Path.GetFileNameWithoutExtension);
                // The handler is registered only when the source folder held at least one .caf.
                if (this.upgradedCafIds.Any())
                {
                    this.appStartupService.ApplicationStarted += this.OnApplicationStarted;
                }
            }
        }

        private void OnApplicationStarted()
        {
            // The handler unsubscribes before starting work, so it runs at most once per
            // subscription. The work is handed to taskFactoryHelper.StartNew.
            this.appStartupService.ApplicationStarted -= this.OnApplicationStarted;
            this.taskFactoryHelper.StartNew(this.PushAnalytics);
        }

        private void PushAnalytics()
        {
            this.profilesDownloader.UpdateAllModules();

            // Modules are matched by file name without extension; for example, "abc.caf" matches
            // the module whose Id is "abc".
            var installedCafs = this.profilesDownloader.AvailableCafs
                .Where(x => this.upgradedCafIds.Contains(x.Id))
                .ToArray();

            // The event's Method value is the description text of the Upgrade install origin.
            var origin = (string)EnumDescriptionConverter.ConvertValue(DopCafManagement.CafInstallOrigin.Upgrade, null);

            foreach (var cafInfo in installedCafs)
            {
                var data = new Dictionary<string, object>
                {
                    { "CAF ID", cafInfo.Id },
                    { "Body maker", cafInfo.Body.Brand },
                    { "Body model", cafInfo.Body.Name },
                    { "Lens", cafInfo.LensName },
                    { "Method", origin }
                };

                this.analyticsService.TrackValues("New module installed", data);
            }
        }

        /// <summary>
        /// For example, 9.2 runs the full migration, 8.5 only sets the default database path, and
        /// 10.0 does nothing.
        /// </summary>
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            if (previousVersion.Major == 9)
            {
                this.UpgradeDatabaseFolder();
                this.CopyV9Presets();
                this.CopyV9Modules();
            }
            else if (previousVersion.Major < 9)
            {
                var v10DbPath = Path.Combine(this.databaseService.Value.DefaultDatabaseFolderPath, this.databaseService.Value.DefaultDatabaseFileName);
                this.databaseService.Value.SetDatabaseFullPath(v10DbPath);
            }
        }
    }
}
