/*
 * Declares two sidecar reader variants on LuaSidecarReaderBase, each giving the minimum and
 * maximum sidecar versions it is compatible with. Both use a Shared creation policy, so a
 * composition container creates one instance of each. LuaSidecarReader73 reports 7.5 for both
 * bounds. LuaSidecarReader70 reports 7.0 to 7.2 and overrides UpgradeSidecar to rewrite the
 * rotation of every source item.
 */
using DopCorrectionEngine.Settings.IO.Common;
using LandeZa.OpticsPro.Common.Logging.Providers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Logging.Providers;
using LandeZa.Shared.Common.AspectOrientedProgramming;
using LandeZa.Shared.Common.ExtensionProvider;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Interfaces = LandeZa.OpticsPro.Interfaces.SidecarIO;

namespace DopCorrectionEngine.Settings.IO.Sidecars.Readers
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuaSidecarReader73 : LuaSidecarReaderBase
    {
        /// <summary>
        /// Minimum and maximum are both 7.5, so this reader's compatibility range is that single
        /// version.
        /// </summary>
        private readonly Version minCompatibilityVersion = new Version(7, 5);
        protected override Version MinCompatibilityVersion { get { return minCompatibilityVersion; } }
        private readonly Version maxCompatibilityVersion = new Version(7, 5);
        protected override Version MaxCompatibilityVersion { get { return maxCompatibilityVersion; } }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuaSidecarReader70 : LuaSidecarReaderBase
    {
        private readonly Version minCompatibilityVersion = new Version(7, 0);
        protected override Version MinCompatibilityVersion { get { return minCompatibilityVersion; } }
        private readonly Version maxCompatibilityVersion = new Version(7, 2);
        protected override Version MaxCompatibilityVersion { get { return maxCompatibilityVersion; } }

        /// <summary>
        /// In version &lt; 7.0.0, the rotation is 90 degrees counter-clockwise e.g. -90 degrees
        /// Since 7.0.0, the rotation is clockwise. We must then use (rotation + 4) % 4,
        /// to convert rotation back into [0, .. 3] range.
        /// </summary>
        /// <param name="sidecar"></param>
        protected override void UpgradeSidecar(Sidecar sidecar)
        {
            UpgradeRotation(sidecar);
        }

        private void UpgradeRotation(Sidecar sidecar)
        {
            foreach (var source in sidecar.Source.Items)
            {
                // Worked example: -1 becomes (−1+4)%4 = 3, and 2 becomes 6%4 = 2. Because C# %
                // keeps the sign of the dividend, a value below -4, such as -5, gives -1.
                source.Rotation = (source.Rotation + 4) % 4;
            }
        }
    }
}
