/*
 * Renames the application's preset folders after an update. OnAppUpdate finds the folder of the
 * running process. It first replaces every "%20" with a space in that folder's name and in the
 * names of all files and subfolders below it. Then, if the installed language read from the
 * machine registry is not "en", it moves each English-named preset folder to the name used in the
 * installed language. Errors in the whole pass are caught and logged, so a failure never leaves
 * OnAppUpdate.
 */
using Solvanex.ApplicationUpdate.Interfaces;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using FileHelper = PelveNex.Helpers.FileHelper;
using ProcessHelper = LandeZa.OpticsPro.DopCommon.Helpers.ProcessHelper;

namespace Solvanex.ApplicationUpdate.PresetFoldersUpdate
{
    /// <summary>
    /// MEF creates one shared instance of this handler per container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PresetFoldersUpdateHandler : AppSetupEventHub
    {
        private readonly IProcessHelper processHelper;
        private readonly IApplicationPaths applicationPaths;

        /// <summary>
        /// MEF uses this constructor and passes the process helper singleton; the internal overload
        /// lets another process helper be injected.
        /// </summary>
        [ImportingConstructor]
        public PresetFoldersUpdateHandler(IApplicationPaths applicationPaths)
            :this(ProcessHelper.Instance, applicationPaths)
        {

        }




        internal PresetFoldersUpdateHandler([NotNull] IProcessHelper processHelper,[NotNull] IApplicationPaths applicationPaths)
        {
            this.processHelper = processHelper;
            this.applicationPaths = applicationPaths;
        }

        public override void OnAppUpdate(Version version)
        {
            try
            {
                string opticsProFolder = Path.GetDirectoryName(processHelper.GetCurrentProcessFilePath());
                string presetFolder = Path.Combine(opticsProFolder, "Presets");
                string installedLangId = GetInstallationLangId();

                FixNameWithSpaces(opticsProFolder);

                // A null language means the registry hive or its LangID value was missing, so no
                // folders are moved.
                if (installedLangId != null && installedLangId != "en")
                {
                    RenameReferencePresetFolders(installedLangId, presetFolder, "en");
                }
            }
            catch (Exception e)
            {
                Log.Helper.ApplicationUpdate().Error(e);
            }
        }

        private void RenameReferencePresetFolders(String installedLanguage, String presetFolder, String packageLanguage)
        {
            string[] packageFolders = GetLanguageFolderMapping(packageLanguage);
            string[] installedFolders = GetLanguageFolderMapping(installedLanguage);

            packageFolders.ForEach(x => Log.Helper.ApplicationUpdate().Debug("[{0}]: {1}", packageLanguage, x));
            installedFolders.ForEach(x => Log.Helper.ApplicationUpdate().Debug("[{0}]: {1}", installedLanguage, x));

            // Both arrays come from the same resource list, so index i names the same preset
            // folder in each language. For example, with "fr" installed, Presets/<English name i>
            // is moved to Presets/<French name i>. Names that match in both languages are skipped.
            for (int i = 0; i < packageFolders.Length; i++)
            {
                string packageFolderPath = Path.Combine(presetFolder, packageFolders[i]);
                string installedFolderPath = Path.Combine(presetFolder, installedFolders[i]);
                if (installedFolderPath != packageFolderPath)
                {
                    try
                    {
                        Log.Helper.ApplicationUpdate().Debug("Move folder {0}\t{1}", packageFolderPath, installedFolderPath);
                        Directory.Move(packageFolderPath, installedFolderPath);
                    }
                    catch (Exception e)
                    {
                        Log.Helper.ApplicationUpdate().Error(e);
                    }
                }

            }
        }

        private String GetInstallationLangId()
        {
            using (var hdoHive = applicationPaths.GetRegistryMachinePathDopCurrentVersion())
            {
                var langid = String.Empty;
                if (
                    hdoHive != null &&  hdoHive.TryGetValueOrDefault("LangID", ref langid))
                {
                    Log.Helper.ApplicationUpdate().Debug("Found installed language code: {0}", langid);
                    // LangID holds a numeric culture identifier; a non-numeric value makes Convert
                    // throw, which OnAppUpdate catches.
                    return new CultureInfo(Convert.ToInt32(langid)).TwoLetterISOLanguageName;
                }
                return null;
            }
        }

        private string[] GetLanguageFolderMapping(string langId)
        {
            // This sets the process-wide default UI culture, and the setting stays in effect after
            // the method returns. After the two calls in RenameReferencePresetFolders, it is left
            // at the installed language.
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(langId);
            return new[]
                {
                    Properties.Resources.Atmospheres,
                    Properties.Resources.BlackAndWhite,
                    Properties.Resources.FilmPackDesignerBW,
                    Properties.Resources.FilmPackDesignerColor,
                    Properties.Resources.HighDynamicRange,
                    Properties.Resources.PortraitAndLandscape,
                    Properties.Resources.SceneModes,
                    Properties.Resources.Smartphones,
                };
        }

        private String FixItemName(FileSystemInfo info)
        {
            return info.FullName.Replace("%20", " ");
        }

        /// <summary>
        /// Works depth-first: the folder's own name is fixed first, then its files, then each
        /// subfolder through recursion.
        /// </summary>
        private void FixNameWithSpaces(String folder)
        {
            var df = new DirectoryInfo(folder);
            if (df.FullName.Contains("%20"))
            {
                var newfolder = df.FullName.Replace("%20", " ");
                RenameFolder(df.FullName, newfolder);
                // Later listing must use the renamed path, because the old one was deleted.
                df = new DirectoryInfo(newfolder);
            }

            foreach (var f in df.GetFiles())
            {
                // Files without "%20" get the same path as their destination; RenameFile copies
                // them onto themselves and skips the delete.
                RenameFile(f.FullName, FixItemName(f));
            }

            foreach (var d in df.GetDirectories())
            {
                FixNameWithSpaces(d.FullName);
            }
        }

        /// <summary>
        /// Renames by copying and then deleting the source. The delete is skipped when the paths
        /// match, so the only copy is never removed.
        /// </summary>
        private void RenameFile(String source, String destination)
        {
            FileHelper.Instance.TryCopyFile(source, destination);

            if (source != destination)
            {
                FileHelper.Instance.TryDeleteFile(source);
            }
        }

        private void RenameFolder(String source, String destination)
        {
            DirectoryHelper.Instance.CopyRecursively(source, destination);
            if (source != destination)
            {
                DirectoryHelper.Instance.TryDeleteDirectory(source, true);
            }
        }
    }
}
