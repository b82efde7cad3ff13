using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.ApplicationUpdate.Upgraders
{
    /// <summary>
    /// Used for upgrading configuration properties.
    /// </summary>
    /// <seealso cref="LandeZa.OpticsPro.Interfaces.ISettingsUpgrader" />
    [ExportModuleType]
    public interface IApplicationUpdateSettingsUpgrader : ISettingsUpgrader, ISharedModule
    {
        /// <summary>
        /// Gets a value indicating whether this instance has upgraded version.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has upgraded version; otherwise, <c>false</c>.
        /// </value>
        bool HasUpgradedVersion {
            // Get-only in this contract, so callers cannot reset it; only the implementing
            // upgrader decides when it reports an upgrade.
            get;
        }
    }
}
