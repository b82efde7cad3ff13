namespace Solvanex.Correction.Watermark.Properties {
    
    /// <summary>
    /// The settings the watermark part reads (the first commit holds no designer file for them):
    /// LastDirectory, the folder of the last chosen watermark image (WatermarkControlViewModel),
    /// and ShowWatermarkOptions, which the output settings (093) read to show the watermark section.
    /// </summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDirectory {
            get {
                return ((string)(this["LastDirectory"]));
            }
            set {
                this["LastDirectory"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowWatermarkOptions {
            get {
                return ((bool)(this["ShowWatermarkOptions"]));
            }
        }
    }
}
