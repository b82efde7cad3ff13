/*
 * Holds this component's configuration values through ApplicationSettingsBase. One read-only,
 * application-scoped flag controls whether Prime is kept when the initial preset is applied. One
 * user-scoped point stores the loupe center between sessions. Default hands out a single
 * synchronized instance, which LoupeCenterController, NoiseMethodValidator and SettingsUpgrader
 * all use.
 */
namespace Solvanex.Correction.Noise.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Wrapped with ApplicationSettingsBase.Synchronized so that access to the single shared
        /// instance is synchronized across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped, so it has no setter and reads False unless configuration overrides
        /// it; NoiseMethodValidator's parameterless constructor reads it once.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrimePreviewEnabled {
            get {
                return ((bool)(this["PrimePreviewEnabled"]));
            }
        }

        /// <summary>
        /// User-scoped and writable; the default text "0.5,0.5" is converted to a Point, and
        /// LoupeCenterController reads and writes it as the clamped loupe center.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5,0.5")]
        public global::System.Windows.Point PreviewCenter {
            get {
                return ((global::System.Windows.Point)(this["PreviewCenter"]));
            }
            set {
                this["PreviewCenter"] = value;
            }
        }
    }
}
