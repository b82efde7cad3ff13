namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    using System.Collections.Generic;

    /// <summary>
    /// The class <c>CorrectionSettingsExtension.</c>
    /// </summary>
    public static class CorrectionSettingsExtension
    {
        /// <summary>
        /// Computes the hash.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>a unique id based on settings</returns>
        public static long ComputeHash(this IDictionary<string, object> settings)
        {
            // A null key list is passed on to GetUniqueId, which decides how all keys are used.
            return settings.ComputeHash(null);
        }

        /// <summary>
        /// Computes the hash.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="keysToHash">The keys to hash.</param>
        /// <returns>a unique id based on settings</returns>
        public static long ComputeHash(this IDictionary<string, object> settings, IEnumerable<string> keysToHash)
        {
            // A null dictionary hashes to 0, so callers cannot tell it apart from settings whose
            // hash happens to be 0.
            if (settings == null)
            {
                return 0L;
            }

            return CorrectionSettingsHash.GetUniqueId(settings, keysToHash);
        }
    }
}
