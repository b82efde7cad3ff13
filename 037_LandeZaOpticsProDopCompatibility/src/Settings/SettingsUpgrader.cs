/*
 * When upgrading from a 10.x version below 10.4.2, this reads the previous version's user.config
 * and carries its CurrentPath value into the file-system plugin's LastBrowsedPath setting as a
 * DopUri. UpgradeSettings applies the version filter. UpgradeLastBrowsedItems finds the old file
 * by swapping version strings in the preferences path, then parses it. OldSettingToUri turns the
 * XML node into the URI, or into null when there is nothing to carry over.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Uri;
using System.IO;
using PostSharp.Patterns.Contracts;
using FileSystemSettings = LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties.Settings;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Settings
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SettingsUpgrader : ISettingsUpgrader
    {
        private readonly IApplicationPaths applicationPaths;
        private readonly IFileHelper fileHelper;
        /// <summary>
        /// The limit is exclusive, so a previous version of exactly 10.4.2 is not upgraded.
        /// </summary>
        private readonly Version upgradableVersionLimit = new Version(10, 4, 2);

        /// <summary>
        /// The composition container uses this constructor, which supplies the shared FileHelper;
        /// the internal overload lets a different IFileHelper be passed in.
        /// </summary>
        [ImportingConstructor]
        public SettingsUpgrader(IApplicationPaths applicationPaths) : this(applicationPaths, FileHelper.Instance)
        { }

        internal SettingsUpgrader([NotNull] IApplicationPaths applicationPaths, [NotNull] IFileHelper fileHelper)
        {
            this.applicationPaths = applicationPaths;
            this.fileHelper = fileHelper;
        }

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            // upgrade 10.0-10.4.2 
            if (previousVersion.Major == 10 && previousVersion < upgradableVersionLimit)
            {
                UpgradeLastBrowsedItems(previousVersion, currentVersion);
            }
        }

        private void UpgradeLastBrowsedItems(Version previousVersion, Version currentVersion)
        {
            // Every occurrence of the current version text in the preferences path is replaced
            // with the previous one, e.g. current 10.5 and previous 10.3 turn a path segment
            // "10.5" into "10.3". If the current version text is not in the path, the path stays
            // unchanged.
            var previousConfigFilePath = Path.Combine(applicationPaths.PreferencesPath.Replace(currentVersion.ToString(), previousVersion.ToString()), "user.config");
            if (fileHelper.TryExists(previousConfigFilePath)) // 10.0->10.4.2
            {
                var doc = new XmlDocument();
                // With no resolver, loading does not fetch external resources such as DTDs
                // referenced by the file.
                doc.XmlResolver = null;
                doc.Load(previousConfigFilePath);
                if (doc.DocumentElement != null)
                {
                    var fileSystemPluginSettings = FileSystemSettings.Default;
                    // If the setting is missing or empty, LastBrowsedPath is set to null,
                    // replacing any value it already had.
                    fileSystemPluginSettings.LastBrowsedPath = OldSettingToUri(doc.DocumentElement.SelectSingleNode("//setting[@name='CurrentPath']/value"), "dopdirectorylist");
                }
            }
        }

        private DopUri OldSettingToUri(XmlNode node, string scheme)
        {
            if (node != null)
            {
                var path = node.InnerText;
                if (!string.IsNullOrEmpty(path))
                {
                    // For example, a stored path "D:\Shots" becomes a URI with scheme
                    // "dopdirectorylist" and path "localhost/D:\Shots".
                    return new DopUri(scheme, string.Format("localhost/{0}", path));
                }

            }
            return null;
        }
    }
}
