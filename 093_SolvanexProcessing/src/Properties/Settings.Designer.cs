namespace Solvanex.Processing.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PreserveXMPSidecar {
            get {
                return ((bool)(this["PreserveXMPSidecar"]));
            }
            set {
                this["PreserveXMPSidecar"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int MaxDopCorProcesses {
            get {
                return ((int)(this["MaxDopCorProcesses"]));
            }
            set {
                this["MaxDopCorProcesses"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseLegacyFilmpackColorHandling {
            get {
                return ((bool)(this["UseLegacyFilmpackColorHandling"]));
            }
            set {
                this["UseLegacyFilmpackColorHandling"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7200")]
        public ushort DopCorShutdownDelay {
            get {
                return ((ushort)(this["DopCorShutdownDelay"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDir_ICCProfileOutputSetting {
            get {
                return ((string)(this["LastDir_ICCProfileOutputSetting"]));
            }
            set {
                this["LastDir_ICCProfileOutputSetting"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDir_DestFolderOutputSetting {
            get {
                return ((string)(this["LastDir_DestFolderOutputSetting"]));
            }
            set {
                this["LastDir_DestFolderOutputSetting"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("512")]
        public ushort DopCorTilePoolSize {
            get {
                return ((ushort)(this["DopCorTilePoolSize"]));
            }
        }
    }
}
