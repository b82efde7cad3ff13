/*
 * Deploys the sample modules once when the previous version falls strictly between 10.0 and 10.5,
 * by delegating to the injected IDeploySampleModulesHelper.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Compatibility;
using System.ComponentModel.Composition;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Settings
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgraderV10 : ISettingsUpgrader
    {
        private readonly Version minVersion = new Version(10, 0);
        private readonly Version newVersion = new Version(10, 5);
        private readonly IDeploySampleModulesHelper deploySampleModulesHelper;

        [ImportingConstructor]
        public SettingsUpgraderV10([NotNull] IDeploySampleModulesHelper deploySampleModulesHelper)
        {
            this.deploySampleModulesHelper = deploySampleModulesHelper;
        }

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            // Both bounds are exclusive under Version comparison. 10.5 itself is skipped. A
            // two-part 10.0 is skipped, but 10.0.0 is included because its build of 0 ranks above
            // the unset build of 10.0.
            if (previousVersion > minVersion && previousVersion < newVersion)
            {
                deploySampleModulesHelper.Deploy();
            }
        }
    }
}
