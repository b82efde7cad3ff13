/*
 * Sidecar upgrader that declares a step from version 10.0 to 11.0 and is shared through
 * composition. Upgrade leaves the sidecar unchanged, so sidecars moving through this step get no
 * edits. FromVersion and ToVersion are virtual, so a subclass may report other versions.
 */
namespace LandeZa.OpticsPro.DopCompatibility.V11.Sidecars.Upgraders
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Interfaces.Sidecars;
    using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;

    using PostSharp.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SidecarUpgrader100 : ISidecarUpgrader
    {
        public virtual Version FromVersion
        {
            get
            {
                return SourceVersion;
            }
        }

        public virtual Version ToVersion
        {
            get
            {
                return TargetVersion;
            }
        }

        /// <summary>
        /// The body is empty, so any sidecar, including null, passes through without change or
        /// exception.
        /// </summary>
        public void Upgrade(IEditableSidecar sidecar)
        {
        }


        #region Private Members

        private static readonly Version SourceVersion = new Version(10, 0);

        private static readonly Version TargetVersion = new Version(11, 0);

        #endregion Private Members
    }
}
