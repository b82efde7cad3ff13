/*
 * Gathers values for statistics: the product name and version, the allowed profile IDs, the UI
 * language, and per-user counters and a clean-shutdown flag kept under the current-version
 * registry key. Each registry member opens the key anew on every call and works on it inside one
 * static lock. Because of that lock, a read-then-write such as an increment is not interleaved
 * with another registry operation of this class in the same process. The service modules are
 * resolved from the service locator when an instance is created.
 */
using System.Collections.Generic;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;
using System.Globalization;
using Microsoft.Win32;
using Solvanex.Processing;
using LandeZa.OpticsPro.DopCommon;
using Registry = LandeZa.OpticsPro.DopCommon.Registry;

namespace LandeZa.OpticsPro.Statistic.Collector
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Class for statistics
    /// </summary>
    class DOPStatsCollector
    {
        /// <summary>
        /// These are resolved by the field initializers when an instance is created, so the service
        /// locator must already provide these modules by then.
        /// </summary>
        private readonly IApplicationPaths applicationPaths = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>();
        private readonly IProfilesManager profilesManager = Services.Helper.ServiceLocator().GetModule<IProfilesManager>();
        private readonly IDopProductDescription dopProductDescription = Services.Helper.ServiceLocator().GetModule<IDopProductDescription>();

        public string ProductName => dopProductDescription.ProductNameAndMajorVersion;
        public string ProductVersion => dopProductDescription.ProductFullVersion;

        /// <summary>
        /// Builds a new list on every read, with one Id per allowed profile in the manager's
        /// enumeration order; changing the returned list does not affect the profiles.
        /// </summary>
        public List<string> CAFIDsList
        {
            get
            {
                List<string> retval = new List<string>();
                foreach (var profile in profilesManager.AllowedProfiles)
                {
                    retval.Add(profile.Id);
                }
                return retval;
            }
        }

        public string DOPLanguage
        {
            get
            {
                // CultureInfo throws CultureNotFoundException for a name it does not know; a valid
                // setting such as fr-FR yields fr.
                CultureInfo ci = new CultureInfo(Properties.Settings.Default.PrefsLanguage);
                return ci.TwoLetterISOLanguageName;
            }
        }

        /// <summary>
        /// Static, so every instance shares this lock; it only orders code in this class, not other
        /// writers of the same registry values.
        /// </summary>
        private static readonly object locker = new object();
        public int LRLaunchCount
        {
            get
            {
                using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (locker)
					{
						// res starts at 0 and the read's result is ignored, so 0 is returned
						// unless the read sets the value.
						int res = 0;
						Registry.TryGetValueOrDefault(userkey, "LRLaunchCount", ref res);
						return res;
					}
                }
            }
        }
        public void IncrementLRLaunchCount()
        {
            using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
            {
                lock (locker)
				{
					// The read and the write happen under the same lock, so two increments from
					// this process cannot both read 2 and both write 3.
					int res = 0;
					Registry.TryGetValueOrDefault(userkey, "LRLaunchCount", ref res);
					Registry.TrySetValue<int>(userkey, "LRLaunchCount", res+1);
				}
			}
        }

        public int DOPLaunchCount
        {
            get
            {
                using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (locker)
					{
						int res = 0;
						Registry.TryGetValueOrDefault<int>(userkey, "DOPLaunchCount", ref res);
						return res;
					}
                }
            }
        }

        public void IncrementDOPLaunchCount()
        {
            using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
            {
                lock (locker)
				{
                    int res = 0;
                    Registry.TryGetValueOrDefault<int>(userkey, "DOPLaunchCount", ref res);
                    Registry.TrySetValue<int>(userkey, "DOPLaunchCount", res + 1);
				}
			}
        }

        public int DOPHangCount
        {
            get
            {
                using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (locker)
					{
						int res = 0;
						Registry.TryGetValueOrDefault<int>(userkey, "DOPHangCount", ref res);
						return res;
					}
                }
            }
        }
        public bool DOPProperlyClosed
        {
            get
            {
                using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (locker)
					{
					    // res starts at true, so unless the read sets it, the property reports a
					    // proper close and UpdateDOPHangCount adds nothing.
					    bool res = true;
					    Registry.TryGetValueOrDefault(userkey, "DOPProperlyClosed", ref res);
					    return res;
                    }
                }
            }
            set
            {
                using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (locker)
					{
						Registry.TrySetValue(userkey, "DOPProperlyClosed", value);
					}
				}
			}
        }
        public void UpdateDOPHangCount()
        {
            // The getter takes and releases the lock before the increment takes it again. Example:
            // a flag of false with a stored count of 1 gives a count of 2, while a flag of true
            // leaves the count unchanged.
            if(!DOPProperlyClosed)
            {
                using (RegistryKey userkey = applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (locker)
					{
						int res = 0;
						Registry.TryGetValueOrDefault(userkey, "DOPHangCount", ref res);
						Registry.TrySetValue(userkey, "DOPHangCount", res + 1);
				    }
                }
            }
        }
        /// <summary>
        /// Always reports 0 and reads no setting.
        /// </summary>
        public int PrefsUseLightingColorManagement62 => 0;

        /// <summary>
        /// Converts the boolean setting to 1 or 0.
        /// </summary>
        public int PrefsUseLegacyFilmpackColorHandling => Solvanex.Processing.Properties.Settings.Default.UseLegacyFilmpackColorHandling ? 1 : 0;
    }
}
