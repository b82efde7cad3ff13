/*
 * Records whether the settings upgrade came from an older release; ApplicationUpdateService reads
 * this flag in IsNewUpdateStarted.
 */
namespace Solvanex.ApplicationUpdate.Upgraders
{
    using System;
    using System.ComponentModel.Composition;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ApplicationUpdateSettingsUpgrader : IApplicationUpdateSettingsUpgrader
    {
        public bool HasUpgradedVersion { get; private set; }

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            this.HasUpgradedVersion = false;

            // A previous major version of 0 leaves the flag false. Going from 1.4 to 1.5 sets it
            // true, while 1.5 to 1.5 leaves it false.
            if (previousVersion.Major > 0)
            {
                this.HasUpgradedVersion = previousVersion < currentVersion;
            }
        }
    }
}
