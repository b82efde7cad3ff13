/*
 * Typed user settings for this assembly, holding only the name of the last current import plug-in.
 * Default returns one shared instance created through ApplicationSettingsBase.Synchronized.
 * ImportPluginsManager reads and writes CurrentImportPlugin and calls Save, and SettingsUpgrader
 * calls Upgrade.
 */
using System.Configuration;
namespace LandeZa.OpticsPro.PluginBase.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User-scoped, so Save writes the value per user, and Upgrade can carry it over from an
        /// earlier version's file. Its default is an empty string.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentImportPlugin {
            get {
                return ((string)(this["CurrentImportPlugin"]));
            }
            set {
                this["CurrentImportPlugin"] = value;
            }
        }
    }
}
