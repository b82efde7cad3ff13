/*
 * Declares the sidecar upgrade step from 8.0 to 8.2; Upgrade leaves the sidecar unchanged.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;

namespace LandeZa.OpticsPro.DopCompatibility.V8.Sidecars.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SidecarUpgrader80 : ISidecarUpgrader
    {
        private static readonly Version SourceVersion = new Version(8, 0);
        /// <summary>
        /// Virtual, so a subclass can change the version range while reusing the empty Upgrade.
        /// </summary>
        public virtual Version FromVersion { get { return SourceVersion; } }
        private static readonly Version TargetVersion = new Version(8, 2);
        public virtual Version ToVersion { get { return TargetVersion; } }

        public void Upgrade(IEditableSidecar sidecar)
        {
        }
    }
}
