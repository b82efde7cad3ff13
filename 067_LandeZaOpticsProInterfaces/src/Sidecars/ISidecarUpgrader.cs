namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System;

    /// <summary>
    /// One step of a chain from FromVersion to ToVersion; steps apply in version order.
    /// </summary>
    [ExportModuleType]
    public interface ISidecarUpgrader : ISharedModule
    {
        /// <summary>
        /// Gets the Version to upgrade from.
        /// </summary>
        Version FromVersion { get; }

        /// <summary>
        /// Gets the version to upgrade to.
        /// </summary>
        Version ToVersion { get; }

        /// <summary>
        /// Performs the upgrade.
        /// Upgrade should be for relative path with new name that should be constant The name of the format in the database does not need to be changed
        /// </summary>
        /// <param name="sidecar">The sidecar to upgrade</param>
        void Upgrade(IEditableSidecar sidecar);
    }
}
