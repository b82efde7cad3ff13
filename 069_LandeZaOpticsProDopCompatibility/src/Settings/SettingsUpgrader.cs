/*
 * Adjusts application settings after a version change. Output settings are cleared whenever the
 * previous version is below 9.0. When the major version grows, the file-system import plugin is
 * selected, its last browsed path is pointed at the samples folder if that folder exists, and
 * sample modules are deployed through the injected helper.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using PostSharp.Patterns.Contracts;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.CustomDirectoryInfoEx;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Compatibility;
using PelveNex.Uri;
using LandezaProperties = LandeZa.OpticsPro.Properties;
using PluginBaseProperties = LandeZa.OpticsPro.PluginBase.Properties;
using FileSystemProperties = LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;

namespace LandeZa.OpticsPro.DopCompatibility.V9.Settings
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SettingsUpgrader : ISettingsUpgrader
    {
        /// <summary>
        /// Threshold for clearing output settings: 8.5 clears them, while 9.0 and later keep them.
        /// </summary>
        private readonly Version newVersion = new Version(9, 0);

        private readonly IApplicationPaths applicationPaths;
        private readonly IDopProductDescription dopProductDescription;
        private readonly IDeploySampleModulesHelper deploySampleModulesHelper;

        [ImportingConstructor]
        public SettingsUpgrader([NotNull] IApplicationPaths applicationPaths, [NotNull] IDopProductDescription dopProductDescription, [NotNull] IDeploySampleModulesHelper deploySampleModulesHelper)
        {
            this.applicationPaths = applicationPaths;
            this.dopProductDescription = dopProductDescription;
            this.deploySampleModulesHelper = deploySampleModulesHelper;
        }

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            this.UpdateFileOutputSettings(previousVersion);
            // Only the major part is compared: 8.5 to 9.0 qualifies, but 9.0 to 9.1 does not.
            if (previousVersion.Major < currentVersion.Major)
            {
                this.SetSampleImagesDirectory();
                this.deploySampleModulesHelper.Deploy();
            }
        }

        private void UpdateFileOutputSettings(Version previousVersion)
        {
            if (previousVersion < this.newVersion)
            {
                LandezaProperties.Settings.Default.OutputSettings = null;
            }
        }

        private void SetSampleImagesDirectory()
        {
            // The import plugin is switched even when the samples folder is missing; only the
            // browsed path depends on that folder.
            PluginBaseProperties.Settings.Default.CurrentImportPlugin = "FileSystemImportPlugin";

            if (Directory.Exists(this.applicationPaths.SamplesPath))
            {
                var rootInfo = new DesktopDirectoryInfoEx(this.applicationPaths, this.dopProductDescription);
                var sampleInfo = new SampleImagesDirectoryInfoEx(this.applicationPaths, this.dopProductDescription);
                // The tree path combines the desktop label and the sample images label, while the
                // URI itself targets SamplesPath.
                var path = Path.Combine(rootInfo.Label, sampleInfo.Label);
                FileSystemProperties.Settings.Default.LastBrowsedPath = new DopUri("dopmemorylist", this.applicationPaths.SamplesPath, new DopUriQuery("TreePath", path));
            }
        }
    }
}
