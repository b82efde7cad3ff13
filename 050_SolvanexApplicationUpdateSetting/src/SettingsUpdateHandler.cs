using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml;
using Solvanex.ApplicationUpdate.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
namespace Solvanex.ApplicationUpdate.Settings
{
    // Can be used to copy/update data/settings between two versions of the software products
    [HasInheritedAttribute] // To fix bug 'Assembly error PD0014' when compiling in Release mode
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpdateHandler : AppSetupEventHub
    {
        /// <summary>
        /// Resolves both the previous-version and the new-version executable paths; the
        /// parameterless constructor supplies the shared singleton.
        /// </summary>
        private readonly IProcessHelper processHelper;

        public SettingsUpdateHandler()
            : this(ProcessHelper.Instance)
        {
        }

        /// <summary>
        /// Lets a caller pass its own process helper; the contract attribute rejects null.
        /// </summary>
        internal SettingsUpdateHandler([NotNull] IProcessHelper processHelper)
        {
            this.processHelper = processHelper;
        }

        public override void OnAppUpdate(Version version)
        {
            // The return value is dropped, so a failed copy never stops the update.
            UpdateCustomUpdatesStoragePath(version);
        }

        /// <summary>
        /// Do an update of property 'CustomUpdatesStoragePath' that was present in launcher of version 2.1.x.
        /// </summary>
        /// <param name="version">Currently installed version.</param>
        /// <returns>False in case of exception detected.</returns>
        internal bool UpdateCustomUpdatesStoragePath(Version version)
        {
            // This is the path of the config file that is re-used when running a new application version (inspired from parent process method, not from current process method).
            string appSettingsFile = Path.Combine(Path.GetDirectoryName(this.processHelper.GetParentProcessFilePath()), "LandeZaOpticsPro.exe.config");
            // This is the path of the config file that may be updated with custom settings.
            string appSettingsFileToUpdate = Path.Combine(Path.GetDirectoryName(this.processHelper.GetCurrentProcessFilePath()), "LandeZaOpticsPro.exe.config");
            Log.Helper.ApplicationUpdate().Debug(string.Format("source: {0}\ndestination: {1}", appSettingsFile, appSettingsFileToUpdate));
            string value;
            // See in file 'LandeZaOpticsPro.exe.config' for file section and target setting.
            var xPath = string.Format("/configuration/applicationSettings/{0}/setting[@name='{1}']/value", "LandeZa.OpticsPro.DopCommon.Properties.Settings", "CustomUpdatesStoragePath");
            // Short-circuits left to right: nothing is written when the setting is missing or its
            // value is empty or whitespace, so the new file keeps its default in those cases.
            return this.TryGetAppSetting(appSettingsFile, xPath, out value) && !string.IsNullOrWhiteSpace(value) && this.TrySetAppSetting(appSettingsFileToUpdate, xPath, value);
        }

        /// <summary>
        /// See method 'PropertyValueRepository.GetXmlElementInBoundFile'.
        /// </summary>
        /// <param name="file">XML filename.</param>
        /// <param name="xPath">XPath item.</param>
        /// <param name="value">OUT ref.</param>
        /// <returns>True if successful.</returns>
        internal bool TryGetAppSetting(string file, string xPath, out string value)
        {
            try
            {
                // Create the XmlDocument.
                XmlDocument doc = new XmlDocument();
                // Leaves the resolver unset so a DTD or external entity in the config file is
                // never fetched while loading.
                doc.XmlResolver = null;
                doc.Load(file);

                // Returns null when the section or setting is absent, which ends in false without
                // logging an error.
                XmlNode node = doc.SelectSingleNode(xPath);
                if (node != null)
                {
                    value = node.InnerText;
                    return true;
                }
            }
            catch (Exception exc)
            {
                // A missing or malformed file lands here; value is still set to null below before
                // returning.
                Log.Helper.ApplicationUpdate().Error(exc, string.Format("Unable to retrieve value '{0}' in file '{1}'", xPath, file));
            }

            value = null;
            return false;
        }

        internal bool TrySetAppSetting(string file, string xPath, string value)
        {
            try
            {
                // Create the XmlDocument.
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);

                // Only overwrites an existing value node; if the new config lacks the setting,
                // nothing is added and the file is not saved.
                XmlNode node = doc.SelectSingleNode(xPath);
                if (node != null)
                {
                    node.InnerText = value;
                    // Saves in place over the file it was loaded from, so a failure here is logged
                    // and reported as false.
                    doc.Save(file);
                    
                    return true;
                }
            }
            catch (Exception exc)
            {
                Log.Helper.ApplicationUpdate().Error(exc, string.Format("Unable to set value '{0}' for '{1}' in file '{2}'", value, xPath, file));
            }

            return false;
        }
    }
}
