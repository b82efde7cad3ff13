namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::PelveNex.Uri.DopUri LastBrowsedExternalSelection {
            get {
                return ((global::PelveNex.Uri.DopUri)(this["LastBrowsedExternalSelection"]));
            }
            set {
                this["LastBrowsedExternalSelection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SorterFieldName {
            get {
                return ((string)(this["SorterFieldName"]));
            }
            set {
                this["SorterFieldName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ascending")]
        public global::System.ComponentModel.ListSortDirection SorterDirection {
            get {
                return ((global::System.ComponentModel.ListSortDirection)(this["SorterDirection"]));
            }
            set {
                this["SorterDirection"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string[] History {
            get {
                return ((string[])(this["History"]));
            }
            set {
                this["History"] = value;
            }
        }
    }
}
