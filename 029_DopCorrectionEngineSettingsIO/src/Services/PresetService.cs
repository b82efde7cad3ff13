/*
 * Keeps an in-memory list of correction presets read from the user presets folder, with the
 * no-correction preset placed first on every load. InitService copies the bundled presets into
 * that folder, builds the no-correction preset, loads the list, then starts a file watcher and
 * subscribes to activation reloads. Each later trigger rebuilds the whole list and raises
 * PresetsChanged. Import and folder removal pause the watcher while they write, then reload once.
 * CloseService detaches the event and disposes the watcher.
 */
namespace DopCorrectionEngine.Settings.IO.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using DopCorrectionEngine.Settings.IO.Log;
    using DopCorrectionEngine.Settings.IO.Presets;
    using DopCorrectionEngine.Settings.IO.Properties;
    using PelveNex.CorrectionEngine.Collection;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.DataBinding.Base;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Helpers;
    using PelveNex.Logger.Extension;
    using PelveNex.Uri;
    using LandeZa.OpticsPro.CorrectionEngine;
    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Presets;
    using PostSharp.Patterns.Contracts;

    [ServiceInitOrder(10000)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PresetService : IPresetService
    {
        /// <summary>
        /// Each reader is created on first use of Value, and the enumeration order decides which
        /// reader wins when several accept a file.
        /// </summary>
        private readonly IEnumerable<Lazy<IPresetReader>> presetReaders;

        /// <summary>
        /// Written only inside LoadPresets under the write lock; readers get a snapshot through
        /// Presets.
        /// </summary>
        private readonly SafeList<IPreset> presets = new SafeList<IPreset>(true);

        private readonly IApplicationPaths applicationPaths;

        private readonly ICorrectionSettingsService correctionsSettingsService;

        private readonly IActivationService activationService;

        /// <summary>
        /// Set only by StartWatcher, so ImportPresets and RemoveFolder need InitService to have run
        /// first; also used as the lock object that serializes reloads.
        /// </summary>
        private FileSystemWatcher presetsWatcher;

        [ImportingConstructor]
        public PresetService([ImportMany, NotNull] IEnumerable<Lazy<IPresetReader>> presetReaders, [NotNull] IApplicationPaths applicationPaths, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IActivationService activationService)
        {
            this.presetReaders = presetReaders;
            this.applicationPaths = applicationPaths;
            this.correctionsSettingsService = correctionSettingsService;
            this.activationService = activationService;

            // Creates the folder up front so that enumeration and the watcher in InitService find
            // it; a failure is only logged.
            this.CreatePresetFolderPath();
        }

        public event Action PresetsChanged;

        public string AllUserPresetFolderPath
        {
            get
            {
                // Points to the Presets folder beside the executable; a missing folder is only
                // warned about, and the path is still returned.
                var programFilesX86 = Path.Combine(this.applicationPaths.ExecutablePath, "Presets");

                if (!Directory.Exists(programFilesX86))
                {
                    Log.Helper.Preset().Warn("AllUserPreset folder doesn't exists");
                }

                return programFilesX86;
            }
        }

        public IPreset NoCorrection { get; private set; }

        public IEnumerable<IPreset> Presets
        {
            get
            {
                using (presets.SyncLock.ReadLock())
                {
                    // Copies under the read lock so callers can enumerate while a reload clears
                    // and refills the list.
                    return presets.ToArray();
                }
            }
        }

        internal FileSystemWatcher PresetsWatcher
        {
            get
            {
                return this.presetsWatcher;
            }
        }

        public IPreset ReadFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new ArgumentException("Requested preset file does not exist", "filePath");
            }

            IPreset result = null;
            // Readers are not filtered by extension here; readers returning null are skipped, and
            // the first non-null result decides the outcome without trying the rest.
            foreach (var presetReader in this.presetReaders)
            {
                result = presetReader.Value.ReadFromFilePath(filePath);
                if (result != null)
                {
                    var dop = result.CorrectionSettings as CorrectionSettings;

                    // Settings that are not CorrectionSettings are returned as read, with no
                    // version check.
                    if (dop == null)
                    {
                        break;
                    }

                    if (dop.HasSupportedVersion())
                    {
                        UpgradePresetIfNeeded(result);
                        break;
                    }

                     // An unsupported version yields null, and later readers are not tried.
                     result = null;

                     break;
                }
            }

            return result;
        }

        public bool ImportPreset(string sourceFilePath, string destinationFolder, out string destinationFilePath)
        {
            if (!File.Exists(sourceFilePath))
            {
                throw new ArgumentException("Requested preset file does not exist", "sourceFilePath");
            }

            // A file no reader accepts gives false and writes nothing.
            var preset = this.ReadFromFile(sourceFilePath);

            if (preset != null)
            {
                string destinationFileName = Path.GetFileName(sourceFilePath);

                if (Path.GetExtension(destinationFileName) != "preset")
                {
                    // ChangeExtension adds the dot, so "warm.xmp" becomes "warm.preset".
                    destinationFileName = Path.ChangeExtension(destinationFileName, "preset");
                }

                // A null folder falls back to PresetsPath, and the settings that were read (and
                // possibly upgraded) are serialized anew rather than the source bytes being
                // copied.
                destinationFilePath = Path.Combine(destinationFolder ?? this.applicationPaths.PresetsPath, destinationFileName);
                this.SavePreset(preset.CorrectionSettings, destinationFilePath);
                return true;
            }
            destinationFilePath = null;
            return false;
        }

        public string[] ImportPresets(string[] sourceFilePaths, string destinationFolder)
        {
            var copiedPresets = new List<string>();

            // Pausing the watcher keeps each written file from triggering its own reload; a single
            // reload follows, and finally re-enables the watcher even on failure.
            this.presetsWatcher.EnableRaisingEvents = false;

            try
            {             
                foreach (string sourceFilePath in sourceFilePaths)
                {
                    if (File.Exists(sourceFilePath))
                    {
                        // The destination keeps the source file name at this point.
                        string destinationFilePath = Path.Combine(destinationFolder, Path.GetFileName(sourceFilePath));

                        var sourceUri = new DopUri("presetpath", sourceFilePath);
                        var destinationUri = new DopUri("presetpath", destinationFilePath);

                        // Skips a file whose source and destination compare equal as DopUri
                        // values.
                        if (!sourceUri.Equals(destinationUri))
                        {
                            // Never overwrites: "a.xmp" is skipped if the destination already
                            // holds "a.xmp" or "a.preset".
                            if (!File.Exists(destinationFilePath) && !File.Exists(Path.ChangeExtension(destinationFilePath, "preset")))
                            {
                                try
                                {
                                    // The out argument replaces destinationFilePath with the path
                                    // actually written.
                                    if (this.ImportPreset(sourceFilePath, destinationFolder, out destinationFilePath))
                                    {
                                        copiedPresets.Add(destinationFilePath);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing file is logged and the loop goes on with the next
                                    // one.
                                    Log.Helper.Preset().Error(ex, "Cannot import the preset {0}.", sourceFilePath);
                                }
                            }
                        }
                    }
                }

                if (copiedPresets.Count > 0)
                {
                    this.ReloadPresets();
                }
            }
            finally
            {
                this.presetsWatcher.EnableRaisingEvents = true;
            }

            // Holds only the paths actually written.
            return copiedPresets.ToArray();
        }

        public bool SavePreset(ICorrectionSettings settings, string fileName)
        {
            return DopPreset.SavePreset(settings, fileName);
        }

        /// <summary>
        /// Return relative path
        /// </summary>
        public string GetRelativePresetFilePathWithoutExtension(IPreset preset)
        {
            // Only the length of PresetsPath is checked, not its text, so StoragePath is expected
            // to lie under it. With PresetsPath "C:\P", "C:\P\Warm\a.preset" gives "Warm\a", and
            // "C:\P\a.preset" gives "a" because its directory part is empty.
            if (preset.StoragePath.Length > this.applicationPaths.PresetsPath.Length + 1)
            {
                // relative path
                string relativePath = preset.StoragePath.Substring(this.applicationPaths.PresetsPath.Length + 1);
                return Path.Combine(Path.GetDirectoryName(relativePath), Path.GetFileNameWithoutExtension(relativePath));
            }
            else
            {
                // file name
                return Path.GetFileNameWithoutExtension(preset.StoragePath);
            }
        }

        public IList<string> GetSupportedExtensions()
        {
            var result = new List<string>();
            foreach (var presetReader in this.presetReaders)
            {
                // Keeps each extension once, in order of first appearance; this creates every lazy
                // reader.
                if (result.IndexOf(presetReader.Value.SupportedExtension) < 0)
                {
                    result.Add(presetReader.Value.SupportedExtension);
                }
            }

            return result;
        }

        public bool RemoveFolder(string folderPath)
        {
            this.presetsWatcher.EnableRaisingEvents = false;

            try
            {
                if (!Directory.Exists(folderPath))
                {
                    return false;
                }

                // Refuses when the folder or any subfolder carries the ReadOnly attribute; file
                // attributes are not checked.
                if (this.RecurseIsReadOnly(folderPath))
                {
                    Log.Helper.Preset().Warn("Cannot remove the read-only folder {0}.", folderPath);
                    return false;
                }

                try
                {
                    // Deletes recursively; an error is logged and reported as false without a
                    // reload.
                    Directory.Delete(folderPath, true);
                }
                catch (Exception ex)
                {
                    Log.Helper.Preset().Warn(ex, "Cannot remove the folder {0}.", folderPath);
                    return false;
                }
            }
            finally
            {
                this.presetsWatcher.EnableRaisingEvents = true;
            }
            // Runs only after a successful delete and after the watcher is re-enabled.
            this.ReloadPresets();
            return true;
        }
     
        public void InitService()
        {
            // The order matters: bundled presets must be copied before loading so they appear,
            // NoCorrection must exist before LoadPresets adds it, and the watcher starts only
            // after the first load.
            this.ImportAllUserPreset();
            this.NoCorrection = this.GenerateNoCorrectionPreset();
            this.LoadPresets();
            this.StartWatcher();
            this.RegisterEvents();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Reverses the registration done in InitService.
            UnregisterEvents();
            StopWatcher();
        }

        private bool RecurseIsReadOnly(string folderPath)
        {
            var folder = new DirectoryInfo(folderPath);

            if ((folder.Attributes).HasFlag(FileAttributes.ReadOnly))
            {
                return true;
            }

            // Walks depth-first and stops at the first read-only folder found.
            foreach (var subfolder in Directory.EnumerateDirectories(folderPath))
            {
                if (this.RecurseIsReadOnly(subfolder))
                {
                    return true;
                }
            }

            return false;
        }

        private void ReloadPresets()
        {
            // Serializes reloads that come from the watcher thread, activation events and imports.
            lock (this.presetsWatcher)
            {
                this.LoadPresets();
            }
        }

        private void RegisterEvents()
        {
            this.activationService.Reloaded += this.OnActivationServiceReloaded;
        }

        private void UnregisterEvents()
        {
            this.activationService.Reloaded -= this.OnActivationServiceReloaded;
        }

        private void OnActivationServiceReloaded()
        {
            this.ReloadPresets();
        }

        private void StartWatcher()
        {
            // Watches PresetsPath and all its subfolders.
            this.presetsWatcher = new FileSystemWatcher(this.applicationPaths.PresetsPath)
            {
                IncludeSubdirectories = true
            };

            // Any create, change, rename or delete reloads the entire list.
            this.presetsWatcher.Created += this.OnWatcherChanged;
            this.presetsWatcher.Changed += this.OnWatcherChanged;
            this.presetsWatcher.Renamed += this.OnWatcherChanged;
            this.presetsWatcher.Deleted += this.OnWatcherChanged;

            this.presetsWatcher.EnableRaisingEvents = true;
        }

        private void StopWatcher()
        {
            this.presetsWatcher.EnableRaisingEvents = false;
            this.presetsWatcher.Created -= this.OnWatcherChanged;
            this.presetsWatcher.Changed -= this.OnWatcherChanged;
            this.presetsWatcher.Renamed -= this.OnWatcherChanged;
            this.presetsWatcher.Deleted -= this.OnWatcherChanged;

            // Leaves presetsWatcher pointing at a disposed instance.
            this.presetsWatcher.Dispose();
        }

         private void OnWatcherChanged(object sender, FileSystemEventArgs e)
        {
            // Runs on the watcher's thread; errors are logged so they do not escape the event
            // handler.
            try
            {
                this.ReloadPresets();
            }
            catch (Exception ex)
            {
                Log.Helper.Preset().Warn(ex, "Cannot reload presets after change of {0}.", e.FullPath);
            }
        }

        private void LoadPresets()
        {
            using (presets.SyncLock.WriteLock())
            {
                presets.Clear();

                // NoCorrection always comes first after each reload.
                presets.Add(this.NoCorrection);

                foreach (var file in Directory.EnumerateFiles(this.applicationPaths.PresetsPath, "*.*", SearchOption.AllDirectories))
                {
                    var extension = Path.GetExtension(file);

                    // Path.GetExtension includes the leading dot, and it is compared to
                    // SupportedExtension exactly as returned.
                    foreach (var presetReader in presetReaders.Select(p => p.Value).Where(p => p.SupportedExtension == extension))
                    {
                        var preset = presetReader.ReadFromFilePath(file);
                        if (preset != null)
                        {
                            var correctionSettings = preset.CorrectionSettings as CorrectionSettings;

                            // Presets with unsupported versions, or with settings that are not
                            // CorrectionSettings, are still listed; only the upgrade is skipped.
                            if (correctionSettings != null && correctionSettings.HasSupportedVersion())
                            {
                                this.UpgradePresetIfNeeded(preset);
                            }

                            presets.Add(preset);
                            // The first reader that returns a preset wins for this file.
                            break;
                        }
                    }
                }
            }
            // Raised after the write lock is released, so handlers can read Presets.
            this.RaisePresetsChanged();
        }

        private void UpgradePresetIfNeeded(IPreset preset)
        {
            var correctionSettings = preset.CorrectionSettings as CorrectionSettings;

            if (correctionSettings != null)
            {
                // Upgrades the loaded object in place as a Preset with ImageType.Undefined.
                correctionSettings.UpgradeSettingsIfNeeded(SettingsType.Preset, ImageType.Undefined);
            }
        }

        private IPreset GenerateNoCorrectionPreset()
        {
            // The first name is looked up with English culture and the second with the current UI
            // culture. The settings are a clone built from the service's no-correction settings.
            return new CustomPreset(
                Resources.ResourceManager.GetString("NoCorrectionDisplayName", new CultureInfo("en")),
                Resources.NoCorrectionDisplayName,
                new CorrectionSettings(this.correctionsSettingsService.NoCorrectionSettings, null).Clone(),
                true);
        }

        private void CreatePresetFolderPath()
        {
            try
            {
                DirectoryHelper.Instance.TryCreateDirectory(this.applicationPaths.PresetsPath);
            }
            catch (Exception e)
            {
                Log.Helper.Preset().Warn(e, "Unable to create folder {0}", this.applicationPaths.PresetsPath);
            }
        }

        private void ImportAllUserPreset()
        {
            Log.Helper.Preset().Info("Trying to import default presets from allusers folder");
            try
            {                
                // Runs at every InitService; any failure, including a missing source folder, is
                // logged with its message only.
                DirectoryHelper.Instance.CopyRecursively(this.AllUserPresetFolderPath, this.applicationPaths.PresetsPath);
            }
            catch (Exception e)
            {
                Log.Helper.Preset().Warn("Unable to import default presets from allusers folder : {0}", e.Message);
            }
        }

        private void RaisePresetsChanged()
        {
            // Copies the handler to a local so that an unsubscribe between the check and the call
            // cannot leave it null.
            var handler = this.PresetsChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
