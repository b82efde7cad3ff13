namespace DopCorrectionEngine.Settings.IO.Properties {
    
    
    /// <summary>
    /// User settings of the sidecar service: SidecarService reads and writes the two flags and saves
    /// them when the service closes; SettingsUpgrader carries them over from the previous install.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Look for an existing sidecar beside an image and load it (read as false while the
        /// service is disabled).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoLoadSidecars {
            get {
                return ((bool)(this["AutoLoadSidecars"]));
            }
            set {
                this["AutoLoadSidecars"] = value;
            }
        }
        
        /// <summary>
        /// Save the sidecar automatically when the item's properties change (read as false while
        /// the service is disabled).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoSaveSidecars {
            get {
                return ((bool)(this["AutoSaveSidecars"]));
            }
            set {
                this["AutoSaveSidecars"] = value;
            }
        }
    }
}
