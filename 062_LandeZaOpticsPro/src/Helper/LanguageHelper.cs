/*
 * Maps between the region culture codes of four UI languages and their native display names, and
 * lists those names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using LandeZa.OpticsPro.Helper;
using PelveNex;
using PelveNex.Helpers;

namespace LandeZa.OpticsPro.Helper
{
    public class LanguageHelper : SingletonProviderBase<LanguageHelper>, Interfaces.Helpers.ILanguageHelper
    {
        private readonly Dictionary<string, CultureInfo> languages = new Dictionary<string, CultureInfo>();

        public LanguageHelper()
        {
            foreach (var iso in new[] { "de-DE", "en-US", "fr-FR", "ja-JP" })
            {
                // Each entry stores the neutral culture of its code: the key "de-DE" holds the
                // culture "de", so its native name has no country part.
                languages.Add(iso, new CultureInfo(new CultureInfo(iso).TwoLetterISOLanguageName));
            }
        }

        public IEnumerable<string> GetLanguagesNames()
        {
            return languages.Values.Select(ci => ci.NativeName);
        }

        public string ToLanguage(string iso)
        {
            CultureInfo ci;

            // An unknown code yields the invariant culture's native name rather than throwing.
            if (!languages.TryGetValue(iso, out ci))
            {
                ci = CultureInfo.InvariantCulture;
            }

            return ci.NativeName;
        }

        public string ToIsoCode(string lang)
        {
            // Matches on the exact native name. With no match FirstOrDefault returns a default
            // pair, so the result is null.
            var value = languages.FirstOrDefault(kv => kv.Value.NativeName == lang);
            return value.Key;
        }

        public string ToTwoLetterIsoCode(string lang)
        {
            var twoLetters = languages.FirstOrDefault(kv => kv.Value.NativeName == lang).Value;
            // Returns an empty string, not null, when the name is unknown, and lowercases the
            // two-letter code otherwise.
            return twoLetters != null ? twoLetters.TwoLetterISOLanguageName.ToLower() : String.Empty;
        }
    }
}
