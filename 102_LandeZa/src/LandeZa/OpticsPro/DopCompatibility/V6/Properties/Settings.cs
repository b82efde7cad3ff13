namespace LandeZa.OpticsPro.DopCompatibility.V6.Properties
{
    /// <summary>
    /// The user setting ModuleTransferService reads: true until the v6 modules have been moved once
    /// (the designer file of the first commit holds no property).
    /// </summary>
    internal sealed partial class Settings
    {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NeedTransferModules
        {
            get { return (bool)this["NeedTransferModules"]; }
            set { this["NeedTransferModules"] = value; }
        }
    }
}
