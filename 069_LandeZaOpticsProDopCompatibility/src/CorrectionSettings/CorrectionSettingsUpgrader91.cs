/*
 * Marks the step from correction settings 9.0 to 9.1 as one that needs no changes.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.DopCompatibility.V9.CorrectionSettings
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CorrectionSettingsUpgrader91 : ICorrectionSettingsUpgrader
    {
        private static readonly Version SourceVersion = new Version(9, 0);
        private static readonly Version TargetVersion = new Version(9, 1);

        public Version FromVersion
        {
            get { return SourceVersion; }
        }

        public Version ToVersion
        {
            get { return TargetVersion; }
        }

        /// <summary>
        /// Returns without reading or changing anything, so 9.0 settings reach 9.1 unchanged. A
        /// null settings is not rejected here.
        /// </summary>
        public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
        {
        }
    }
}
