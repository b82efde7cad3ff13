/*
 * Text helpers for building an RTF-escaped string, stripping accents, and comparing strings with
 * null and empty treated alike.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace PelveNex.Helpers
{
    public class StringHelper
    {
        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/aa140283(v=office.10).aspx
        /// </summary>
        public static string GetRtfString(string text)
        {
            var rtfBuilder = new StringBuilder();

            foreach (var character in text)
            {
                int iChar = Convert.ToInt32(character);

                if (iChar < 128)
                {
                    // Callers double backslashes themselves, after truncating the text.
                    if (character == '{' || character == '}')
                    {
                        rtfBuilder.Append('\\');
                    }
                    rtfBuilder.Append(character);
                }
                else
                {
                    rtfBuilder.AppendFormat(CultureInfo.InvariantCulture, @"\u{0}{1}", iChar, StringHelper.RemoveDiacritics(character.ToString()));
                }
            }

            return rtfBuilder.ToString();
        }

        public static string RemoveDiacritics(string text)
        {
            // FormD splits an accented letter into its base letter plus a combining mark, such as
            // é into e and U+0301. Dropping NonSpacingMark characters and recomposing with FormC
            // leaves e.
            var normalized = text.Normalize(System.Text.NormalizationForm.FormD);
            var builder = new System.Text.StringBuilder();
            foreach (char c in normalized)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(c);
                }
            }
            return builder.ToString().Normalize(System.Text.NormalizationForm.FormC);
        }
        public static bool AreEqual(string a, string b)
        {
            // Null and empty count as equal; otherwise the comparison is ordinal and
            // case-sensitive. So AreEqual(null, "") is true and AreEqual("a", "A") is false.
            return string.IsNullOrEmpty(a) ? string.IsNullOrEmpty(b) : string.Equals(a, b);
        }
    }
}
