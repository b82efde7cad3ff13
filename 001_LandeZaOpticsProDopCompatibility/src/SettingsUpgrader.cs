/*
 * Carries application settings over from the previous installation. For previous versions from 8.0
 * up to but not including 8.1, it also converts the stored cache size from units of 1000000 bytes
 * to units of 1048576 bytes.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.DopCompatibility.V8.Properties;

namespace LandeZa.OpticsPro.DopCompatibility.V8
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SettingsUpgrader : ISettingsUpgrader
    {
        private readonly ICacheService cacheService;
        readonly Version DOP810 = new Version(8, 1);


        [ImportingConstructor]
        public SettingsUpgrader(ICacheService cacheService)
        {
            if (cacheService == null)
                throw new ArgumentNullException("cacheService");
            this.cacheService = cacheService;
        }

        private void UpgradeCacheSize(Version previousVersion)
        {
            if (previousVersion.Major == 8)
            {
                if (previousVersion < DOP810)
                {
                    // Integer division truncates first, so 1500000000 becomes 1500 and then
                    // 1572864000, and any value under 1000000 becomes 0. Version(8,1,0) compares
                    // greater than DOP810, so it is not converted.
                    cacheService.CacheSize = cacheService.CacheSize/1000000UL*1048576UL; //old value was 1024 -> 1073741824
                }
            }
        }

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade();
            UpgradeCacheSize(previousVersion);
        }
    }
}
