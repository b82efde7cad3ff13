namespace LandeZa.OpticsPro.Activation.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        #region Accesseurs

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        #endregion

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Elite")]
        public global::LandeZa.OpticsPro.Activation.Interfaces.Edition FilmPack5DemoEdition {
            get {
                return ((global::LandeZa.OpticsPro.Activation.Interfaces.Edition)(this["FilmPack5DemoEdition"]));
            }
            set {
                this["FilmPack5DemoEdition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkipDemoDialog {
            get {
                return ((bool)(this["SkipDemoDialog"]));
            }
            set {
                this["SkipDemoDialog"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://activation.example/activation/WSActivation.asmx")]
        public string DopActivation_ActivationWS_Activation {
            get {
                return ((string)(this["DopActivation_ActivationWS_Activation"]));
            }
        }
    }
}
