namespace LandeZa.OpticsPro.DopCommon
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Helper class to deal with localized link in resources
    /// </summary>
    public static class LocalizedLinkHelper
    {
        /// <summary>
        /// Store lang and id value
        /// </summary>
        private static Dictionary<string, int> langIdMapping = new Dictionary<string, int>()
                                        {
                                            {"de", 1},
                                            {"fr", 2},
                                            {"en", 3},
                                            {"ja", 4}
                                        };

        /// <summary>
        /// store lang and id name
        /// </summary>
        private static Dictionary<string, string> longNameMapping = new Dictionary<string, string>()
                                        {
                                            { "en", "International" },
                                            { "fr", "France" },
                                            { "de", "Germany" },
                                            { "ja", "Japan" }
                                        };

        /// <summary>
        /// Gets the current UI language if it is mapped, otherwise "en".
        /// </summary>
        /// <returns>A language key present in the mappings</returns>
        private static string MappedLanguage()
        {
            string lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            return langIdMapping.ContainsKey(lang) && longNameMapping.ContainsKey(lang) ? lang : "en";
        }
        
        
        /// <summary>
        /// Formats the link with the given value (eg:)
        ///     foo.com/{0)/index.html     
        ///     foo.com/?lang={0}             
        /// </summary>
        /// <param name="link">The link.</param>
        /// <param name="format">The format.</param>
        /// <returns>The localized Link</returns>
        /// <exception cref="ArgumentOutOfRangeException"> if format is out of range </exception>
        public static string LocalizeLink(string link, LangFormat format)
        {
            switch (format)
            {
                case LangFormat.OfficialISO:
                    return string.Format(link, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                case LangFormat.CustomISO:
                    // The replace runs on the whole formatted link, so any "ja" elsewhere in the
                    // link text also becomes "jp".
                    return string.Format(link, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName).Replace("ja", "jp");
                case LangFormat.LangId:
                    // Only de, fr, en and ja are mapped; any other UI language uses
                    // the en value here and in LongName.
                    return string.Format(link, langIdMapping[MappedLanguage()]);
                case LangFormat.LongName:
                    return string.Format(link, longNameMapping[MappedLanguage()]);
                default:
                    throw new ArgumentOutOfRangeException("format");
            }
        }

        /// <summary>
        /// Lang format for link
        /// </summary>
        public enum LangFormat
        {
            /// <summary>
            /// Official ISO 639-1 pattern (fr, ja, en ...)
            /// </summary>
            OfficialISO, 

            /// <summary>
            /// ISO 639-1(-n) pattern with ja substitution.
            /// </summary>
            CustomISO, 

            /// <summary>
            /// langid = 2 pattern.
            /// </summary>
            LangId, 

            /// <summary>
            /// Name pattern
            /// </summary>
            LongName
        }
    }
}
