/*
 * Registers the step from version 10.2 to 10.5 as one that needs no data changes.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.DopCompatibility.V10.CorrectionSettings
{
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    internal class CorrectionSettingsUpgrader105 : ICorrectionSettingsUpgrader
    {
        private static readonly Version SourceVersion = new Version(10, 2);
        private static readonly Version TargetVersion = new Version(10, 5);

        public Version FromVersion
        {
            get { return SourceVersion; }
        }

        public Version ToVersion
        {
            get { return TargetVersion; }
        }

        /// <summary>
        /// Leaves the settings untouched for every type and image type, and does no null check, so
        /// a null argument passes without error.
        /// </summary>
        public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
        {
        }
    }
}
