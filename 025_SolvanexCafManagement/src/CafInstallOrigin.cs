using System.ComponentModel;

namespace Solvanex.CafManagement
{
    /// <summary>
    /// Where a CAF install was started from; the Description is the install method sent to
    /// analytics.
    /// </summary>
    public enum CafInstallOrigin
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("Upon upgrade")]
        Upgrade,
        /// <summary>
        /// Second name of <see cref="Upgrade"/>, the one the settings upgrader V10 reads.
        /// </summary>
        [Description("Upon upgrade")]
        UpgradedData = Upgrade,
        [Description("Module update")]
        ModuleUpdate,
        [Description("Filmstrip")]
        Filmstrip,
        [Description("Help menu")]
        HELP_MENU,
        [Description("Software downloads")]
        SoftwareDownloads
    }
}
