using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Microsoft.Win32;

namespace Solvanex.ApplicationUpdate.Interfaces
{
    /// <summary>
    /// Handle registry for DOP AppId to uninstall DOP
    /// </summary>
    /// <remarks>This handler allow to find actual installation uninstall registry name variation and update the version value</remarks>
    [ExportModuleType]
    public interface IDopUninstallRegistryHandler : ISharedModule
    {
        #region Properties

        /// <summary>
        /// Gets the synchronization installation update file path.
        /// </summary>
        /// <value>
        /// The synchronization installation update file path.
        /// </value>
        string SyncInstallationUpdateFilePath { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the dop uninstall registry key.
        /// </summary>
        /// <returns></returns>
        RegistryKey GetDopUninstallRegistryKey();

        /// <summary>
        /// Updates the dop uninstall registry key version.
        /// </summary>
        /// <param name="version">The version.</param>
        void UpdateDopUninstallRegistryKeyVersion(string version);

        #endregion
    }
}
