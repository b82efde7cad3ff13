/*
 * Migrates data from an earlier installation. From a major-10 version it moves the database to the
 * default folder, copies user presets and copies .caf modules. From any version below 10 it only
 * points the database at its default path. The IDs of the module files it finds are kept in
 * upgradedCafIds, and a one-shot ApplicationStarted handler then refreshes modules in a task and
 * sends one analytics event per matched module. That means UpgradeSettings must run before the
 * application-started event is raised for the analytics step to happen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using Solvanex.Analytics.Interfaces;
using Solvanex.Analytics.Converters;
using Solvanex.CafManagement;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.DopCompatibility.V10
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SettingsUpgraderV10 : ISettingsUpgrader
    {
        /// <summary>
        /// Lazy, so the database service is created only when a path is first read or set.
        /// </summary>
        private readonly Lazy<IDopDatabaseService> databaseService;
        private readonly IApplicationPaths applicationPaths;
        private readonly IPresetService presetService;
        private readonly IProfilesConfig profilesConfig;
        private readonly IAnalyticsService analyticsService;
        private readonly IProfilesDownloader profilesDownloader;
        private readonly IAppStartupService appStartupService;
        private readonly ITaskFactoryHelper taskFactoryHelper;
        /// <summary>
        /// Set by CopyV10Modules and read later by PushAnalytics. It is a deferred Select over an
        /// array, so each Contains call walks the file names again.
        /// </summary>
        private IEnumerable<string> upgradedCafIds;

        [ImportingConstructor]
        public SettingsUpgraderV10(
            Lazy<IDopDatabaseService> databaseService,
            IApplicationPaths applicationPaths,
            IPresetService presetService,
            IProfilesConfig profilesConfig,
            IAnalyticsService analyticsService,
            IProfilesDownloader profilesDownloader,
            IAppStartupService appStartupService,
            ITaskFactoryHelper taskFactoryHelper)
        {
            // Every dependency is checked here, so later code uses the fields without null checks.
            if (databaseService == null)
            {
                throw new ArgumentNullException(nameof(databaseService));
            }

            if (applicationPaths == null)
            {
                throw new ArgumentNullException(nameof(applicationPaths));
            }

            if (presetService == null)
            {
                throw new ArgumentNullException(nameof(presetService));
            }

            if (profilesConfig == null)
            {
                throw new ArgumentNullException(nameof(profilesConfig));
            }

            if (analyticsService == null)
            {
                throw new ArgumentNullException(nameof(analyticsService));
            }

            if (profilesDownloader == null)
            {
                throw new ArgumentNullException(nameof(profilesDownloader));
            }

            if (appStartupService == null)
            {
                throw new ArgumentNullException(nameof(appStartupService));
            }

            if (taskFactoryHelper == null)
            {
                throw new ArgumentNullException(nameof(taskFactoryHelper));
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

        private void UpgradeDatabaseFolder()
        {
            // The two paths are compared as plain strings, so paths that differ only in case or
            // separator style count as different locations.
            var currentPath = Path.Combine(databaseService.Value.DatabaseFolderPath,
                databaseService.Value.DatabaseFileName);
            var defaultV11Path = Path.Combine(databaseService.Value.DefaultDatabaseFolderPath,
                databaseService.Value.DefaultDatabaseFileName);
            // Copying and repointing happen only when the current database is somewhere other than
            // the default location; the service is pointed at the new path only if a database is
            // there or there was none to copy.
            if (currentPath != defaultV11Path)
            {
                CopyV10DatabaseToV11Folder(currentPath, defaultV11Path);
                // The service is repointed when the copy exists at the default path, or when there
                // was no old database to copy. If the old file exists but the copy failed, the
                // service keeps the old path and no data is lost.
                if (File.Exists(defaultV11Path) || !File.Exists(currentPath))
                {
                    databaseService.Value.SetDatabaseFullPath(defaultV11Path);
                }
            }
        }

        private void CopyV10DatabaseToV11Folder(string currentPath, string defaultV11Path)
        {
            try
            {
                // An existing database at the default path is never overwritten, and nothing
                // happens when there is no old database.
                if (File.Exists(defaultV11Path) == false && File.Exists(currentPath))
                {
                    var defaultV11FolderName = Path.GetDirectoryName(defaultV11Path);
                    if (Directory.Exists(defaultV11FolderName) == false)
                    {
                        Directory.CreateDirectory(defaultV11FolderName);
                    }

                    Log.Helper.DopCompatibility().Info("Copying v10 database to default v11 folder : '{0}'", currentPath);

                    File.Copy(currentPath, defaultV11Path);
                    // The companion -wal and -shm files are copied with overwrite. If either is
                    // missing, File.Copy throws and the catch logs a warning, but the main file
                    // stays copied, so UpgradeDatabaseFolder still repoints the service.
                    File.Copy(currentPath + "-wal", defaultV11Path + "-wal", true);
                    File.Copy(currentPath + "-shm", defaultV11Path + "-shm", true);
                }
            }
            catch (Exception ex)
            {
                Log.Helper.DopCompatibility().Warn(ex, "Unable to copy v10 database to default v11 folder : '{0}'", currentPath);
            }
        }

        private void CopyV10Presets()
        {
            // The v10 presets live under the LandeZa local data folder in "LandeZa OpticsPro
            // 10\Presets"; the target is the Presets folder under the current application's local
            // data path.
            var v10PresetsFolder = Path.Combine(applicationPaths.LocalApplicationDataPathLandeZa, "LandeZa OpticsPro 10", "Presets");
            var v11PresetsFolder = Path.Combine(applicationPaths.LocalApplicationDataPathDop, "Presets");

            CopyCustomPresetsRecursively(new DirectoryInfo(v10PresetsFolder), new DirectoryInfo(v11PresetsFolder));
        }

        /// <summary>
        /// Mirrors the source folder tree into the target. Files that already exist at the target
        /// are skipped. Only presets that read successfully and are not system presets are saved. A
        /// target folder is created only when a preset is actually written, so folders holding only
        /// system presets are not recreated.
        /// </summary>
        private void CopyCustomPresetsRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            if (source.Exists)
            {
                foreach (FileInfo fi in source.GetFiles())
                {
                    var targetFile = Path.Combine(target.ToString(), fi.Name);
                    if (!File.Exists(targetFile))
                    {
                        var preset = presetService.ReadFromFile(fi.FullName);
                        if (preset != null && preset.IsSystem == false)
                        {
                            DirectoryHelper.Instance.TryCreateDirectory(target.FullName);
                            // The preset is written by the preset service from its correction
                            // settings rather than copied byte for byte.
                            presetService.SavePreset(preset.CorrectionSettings, targetFile);
                        }
                    }
                }

                foreach (DirectoryInfo diSourceSub in source.GetDirectories())
                {
                    DirectoryInfo nextTargetSubDir = new DirectoryInfo(Path.Combine(target.FullName, diSourceSub.Name));
                    CopyCustomPresetsRecursively(diSourceSub, nextTargetSubDir);
                }
            }
        }

        private void CopyV10Modules()
        {
            var v10ModulesFolder = Path.Combine(applicationPaths.LocalApplicationDataPathLandeZa, "LandeZa OpticsPro 10", "Modules");
            if (Directory.Exists(v10ModulesFolder) && profilesConfig != null)
            {
                var cafFilesDirectory = profilesConfig.CafFilesDirectory;

                DirectoryHelper.Instance.TryCreateDirectory(cafFilesDirectory);

                // Materialised once, so the same list drives both the copying and the ID list
                // built below.
                var cafFiles = Directory.EnumerateFiles(v10ModulesFolder, "*.caf").ToArray();
                foreach (var sourcePath in cafFiles)
                {
                    string fileName = Path.GetFileName(sourcePath);
                    // A file already present at the target is left as is; copy failures are logged
                    // per file and do not stop the loop.
                    var targetPath = Path.Combine(cafFilesDirectory, fileName);

                    if (File.Exists(targetPath) == false)
                    {
                        try
                        {
                            Log.Helper.DopCompatibility().Info("Copying caf from v10 folder {0}", sourcePath);
                            File.Copy(sourcePath, targetPath);
                        }
                        catch (Exception ex)
                        {
                            Log.Helper.DopCompatibility().Warn(ex, "Unable to copy caf from v10 folder {0}", sourcePath);
                        }
                    }
                }

                // IDs come from every .caf found in the v10 folder, including files that were
                // skipped or failed to copy. For example, "LensA.caf" gives "LensA".
                upgradedCafIds = cafFiles.Select(Path.GetFileNameWithoutExtension);
                if (upgradedCafIds.Any())
                {
                    // The handler is attached only when at least one module file was found.
                    appStartupService.ApplicationStarted += this.OnApplicationStarted;
                }
            }
        }

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            // Versions from 11 upward fall through both branches and change nothing here.
            if (previousVersion.Major == 10)
            {
                UpgradeDatabaseFolder();
                CopyV10Presets();
                CopyV10Modules();
            }
            else if (previousVersion.Major < 10)
            {
                // force the database to its default location
                var v11DbPath = Path.Combine(databaseService.Value.DefaultDatabaseFolderPath, databaseService.Value.DefaultDatabaseFileName);
                databaseService.Value.SetDatabaseFullPath(v11DbPath);
            }
        }

        private void OnApplicationStarted()
        {
            // Unsubscribing first makes the handler run at most once, even if the event is raised
            // again.
            appStartupService.ApplicationStarted -= OnApplicationStarted;

            // The module download and analytics run through the task helper, so the event handler
            // returns without waiting for them.
            taskFactoryHelper.StartNew(PushAnalytics);
        }

        private void PushAnalytics()
        {
            // Modules are refreshed first, so AvailableCafs includes the modules just copied
            // before they are matched by ID.
            profilesDownloader.UpdateAllModules();

            // Matching uses exact, case-sensitive string equality between module IDs and the
            // copied file names.
            var upgradedCafs = profilesDownloader.AvailableCafs.Where(x => upgradedCafIds.Contains(x.Id)).ToArray();

            // The install method is sent as the description text of the UpgradedData origin.
            var installMethod = (string)EnumDescriptionConverter.ConvertValue(CafInstallOrigin.UpgradedData, null);
            foreach (var caf in upgradedCafs)
            {
                var analyticsParameters = new Dictionary<string, object>
                {
                    { "CAF ID", caf.Id },
                    { "Body maker", caf.Body.Brand },
                    { "Body model", caf.Body.Name },
                    { "Lens", caf.LensName},
                    { "Method", installMethod}
                };

                analyticsService.TrackValues("New module installed", analyticsParameters);
            }
        }
    }
}
