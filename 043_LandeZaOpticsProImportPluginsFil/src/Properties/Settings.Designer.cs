namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties
{
    using System.CodeDom.Compiler;
    
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string[] History
        {
            get
            {
                return ((string[])(this["History"]));
            }
            set
            {
                this["History"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int NetworkAvailabilityTimeout
        {
            get
            {
                return ((int)(this["NetworkAvailabilityTimeout"]));
            }
        }
        
        /// <summary>
        /// Gets or sets the state of the 'ShowWindowsServiceIndexingOptionsExplanationMessage' option.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowWindowsServiceIndexingOptionsExplanationMessage
        {
            get
            {
                return ((bool)(this["ShowWindowsServiceIndexingOptionsExplanationMessage"]));
            }
            set
            {
                this["ShowWindowsServiceIndexingOptionsExplanationMessage"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the last browsed path in the filesystem plugin.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public PelveNex.Uri.DopUri LastBrowsedPath
        {
            get
            {
                return ((PelveNex.Uri.DopUri)(this["LastBrowsedPath"]));
            }
            set
            {
                this["LastBrowsedPath"] = value;
            }
        }
    }
}
