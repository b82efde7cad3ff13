/*
 * Registers the sidecar upgrade step from 8.2 to 9.0 as one that leaves the sidecar untouched.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;

namespace LandeZa.OpticsPro.DopCompatibility.V9.Sidecars.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SidecarUpgrader82 : ISidecarUpgrader
    {
        private static readonly Version SourceVersion = new Version(8, 2);
        private static readonly Version TargetVersion = new Version(9, 0);

        /// <summary>
        /// Both version properties are virtual, so a subclass can change the range while keeping
        /// the empty upgrade.
        /// </summary>
        public virtual Version FromVersion
        {
            get { return SourceVersion; }
        }

        public virtual Version ToVersion
        {
            get { return TargetVersion; }
        }

        /// <summary>
        /// Returns without reading or changing the sidecar, and a null argument is not rejected.
        /// </summary>
        public void Upgrade(IEditableSidecar sidecar)
        {
        }
    }
}
