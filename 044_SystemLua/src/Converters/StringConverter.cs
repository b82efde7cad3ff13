/*
 * Rewrites a string by replacing each accented character listed in a fixed table with that table's
 * escape text, leaving every other character alone. ReturnsLiteral is false, so the result is
 * meant to be quoted afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Lua.Converters
{
	internal class StringConverter : LuaTypeConverter<System.ComponentModel.StringConverter>
	{
		private static readonly Dictionary<char, string> EscapeCodes =
			InitializeEscapeCodes();

		/// <summary>
		/// Builds one character class from all the table keys, so a single regex pass finds every
		/// character that needs replacing.
		/// </summary>
		private static readonly Regex CharRegex = new Regex(
			@"[" + new string(EscapeCodes.Keys.ToArray()) + "]",
			RegexOptions.Compiled);

		private static Dictionary<char, string> InitializeEscapeCodes()
		{
			return new Dictionary<char, string>
			{
				{ 'õ', @"\195\181" },
				{ 'ő', @"\195\181" },
				{ 'à', @"\195\160" },
				{ 'á', @"\195\161" },
				{ 'â', @"\195\162" },
				{ 'ã', @"\195\163" },
				{ 'ä', @"\195\164" },
				{ 'æ', @"\195\166" },
				{ 'ç', @"\195\167" },
				{ 'Ä', @"\195\132" },
				{ 'Ö', @"\195\150" },
				{ 'Ü', @"\195\156" },
				{ 'ß', @"\195\159" },
				{ 'è', @"\195\168" },
				{ 'é', @"\195\169" },
				{ 'ê', @"\195\170" },
				{ 'ë', @"\195\171" },
				{ 'ì', @"\195\172" },
				{ 'í', @"\195\173" },
				{ 'î', @"\195\174" },
				{ 'ï', @"\195\175" },
				{ 'ò', @"\195\178" },
				{ 'ó', @"\195\179" },
				{ 'ô', @"\195\180" },
				{ 'ù', @"\195\185" },
				{ 'ú', @"\195\186" },
				{ 'û', @"\195\187" },
				{ 'ű', @"\195\187" },
				{ 'ü', @"\195\188" },
				{ 'ñ', @"\195\177" },
				{ 'ö', @"\195\182" },
				{ 'ø', @"\195\184" },
				{ 'œ', @"\197\147" },
			};
		}

		public override object ConvertTo(object value, Type targetType)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			if (value.GetType() != typeof(string))
			{
				throw new ArgumentException("Value type mismatch", "value");
			}

			var literal = (string)value;
			// Each match is a single character, so its first char is the lookup key. The target
			// type is ignored and the result is always a string; for example, "café" becomes "caf"
			// followed by the table text for é.
			return CharRegex.Replace(literal, x => EscapeCodes[x.Value[0]]);
		}
	}
}
