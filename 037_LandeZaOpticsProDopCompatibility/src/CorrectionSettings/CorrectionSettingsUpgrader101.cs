/*
 * Rewrites correction settings from version 10.0 to 10.1. In both the base and the override
 * dictionaries, a KeystoningMode value of "None" is replaced with an empty string. The settings
 * type and image type passed to Upgrade are not used.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.DopCompatibility.V10.CorrectionSettings
{
    [PartCreationPolicy( CreationPolicy.Shared )]
    public class CorrectionSettingsUpgrader101 : ICorrectionSettingsUpgrader
    {
        private static readonly Version SourceVersion = new Version(10, 0);
        private static readonly Version TargetVersion = new Version(10, 1);
        public Version FromVersion { get { return SourceVersion; } }
        public Version ToVersion { get { return TargetVersion; } }


        public void Upgrade( IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType )
        {
            if (null == settings)
            {
                throw new ArgumentNullException("settings");
            }

            FixKeystoningMode(settings);
        }

        private void FixKeystoningMode(IOverridableCorrectionSettings settings)
        {
            // Base and Overrides are checked independently, so a "None" in either one is
            // rewritten. A stored null compares unequal to "None" and is left as it is.
            foreach (var dictionary in new[] { settings.Base, settings.Overrides })
            {
                object mode;
                if (dictionary.TryGetValue("KeystoningMode", out mode) && (string)mode == "None")
                {
                    dictionary["KeystoningMode"] = string.Empty;
                }
            }
        }
    }
}
