/*
 * Upgrades the stored application settings by calling Upgrade on the default settings object; both
 * version arguments are ignored.
 */
namespace DopCorrectionEngine.Settings.IO.Services
{
    using System;
    using System.ComponentModel.Composition;
	  using DopCorrectionEngine.Settings.IO.Presets;
    using DopCorrectionEngine.Settings.IO.Properties;
    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;

	[PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
			// ApplicationSettingsBase.Upgrade copies the previous version's user settings forward.
			Settings.Default.Upgrade();        
        }
    }
}
