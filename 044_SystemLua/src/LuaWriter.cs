using System.Globalization;
using System.IO;
using System.Lua.Converters;
using System.Linq;

namespace System.Lua
{
	/// <summary>
	/// Represents a writer used to write Lua code.
	/// </summary>
	public sealed class LuaWriter : IDisposable
	{
		#region Fields and Constants

		private const string nilExpression = "nil";

		/// <summary>
		/// A double-quoted literal is written without escaping, so any of these would end or
		/// corrupt it; long brackets take the text verbatim.
		/// </summary>
		private static readonly string[] NeedsLongBracket =
		{
			"\r", // CR (Carriage Return)

			"\n", // LF (Line Feed)

			"\"", // Quote
			"\\", // Backslash
		};

		/// <summary>
		/// These exact runtime types are written unquoted; other integer types fall through to the
		/// converter lookup.
		/// </summary>
		private static readonly Type[] LiteralTypes =
		{
			typeof(byte),
			typeof(short),
			typeof(int),
			typeof(long),
		};

		private const string longBracketStringLiteralFormat = "[[{0}]]";

		private const string doubleQuoteStringLiteralFormat = "\"{0}\"";

		private const string longBracketStringLiteralClose = "]]";

		private const string closingBracket = "]";

		private const char space = ' ';

		private TextWriter textWriter;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="System.Lua.LuaWriter"/> class.
		/// </summary>
		/// <param name="textWriter">Text writer.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="textWriter"/> is null.</exception>
		private LuaWriter(TextWriter textWriter)
		{
			if (textWriter == null)
			{
				throw new ArgumentNullException("textWriter");
			}

			this.textWriter = textWriter;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates the specified text writer.
		/// </summary>
		/// <param name="textWriter">Text writer.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="textWriter"/> is null.</exception>
		public static LuaWriter Create(TextWriter textWriter)
		{
			if (textWriter == null)
			{
				throw new ArgumentNullException("textWriter");
			}

			return new LuaWriter(textWriter);
		}

		/// <summary>
		/// Writes a variable assignment.
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="variableName"/> is null.</exception>
		public void WriteStartAssignment(string variableName)
		{
			if (variableName == null)
			{
				throw new ArgumentNullException("variableName");
			}

			// The name is written verbatim and must already be a valid Lua assignment target.
			Write(string.Format(CultureInfo.InvariantCulture, "{0} = ", variableName));
		}

		/// <summary>
		/// Writes a Lua literal expression.
		/// </summary>
		/// <param name="value">The value compatible with Lua literal expression.</param>
		/// <remarks>For now supports: string, int, long, byte, short, float, double and bool (and <c>null</c>).</remarks>
		public void WriteLiteralExpression(object value)
		{
			if (value == null)
			{
				Write(nilExpression);

				return;
			}

			Type type = value.GetType();

			if (LiteralTypes.Contains(type))
			{
				Write(value);

				return;
			}

			ILuaTypeConverter converter = LuaTypeDescriptor.GetConverter(value);
			if (converter != null)
			{
				string stringVariable = converter.ConvertToString(value);
				// ReturnsLiteral decides between raw Lua source, such as 1.5 or true, and a quoted
				// string.
				if (converter.ReturnsLiteral)
				{
					Write(stringVariable);
				}
				else
				{
					WriteStringLiteralExpression(stringVariable);
				}

				return;
			}

			throw new ArgumentException(Strings.ValueTypeConverterMissing, "value");
		}

		/// <summary>
		/// Writes a string literal expression.
		/// </summary>
		/// <param name="value">The string value.</param>
		private void WriteStringLiteralExpression(string value)
		{
			// Strings with \r \n or " or \ must be written as long brackets
			var mustBeLongBracketStringLiteral = value.ContainsAny(NeedsLongBracket);
			if (mustBeLongBracketStringLiteral)
			{
				// Remove occurrences of closing longbracket delimiters
				while (value.Contains(longBracketStringLiteralClose))
				{
					// Removing every "]]" changes the text: "a]]]" becomes "a]", so such values do
					// not read back unchanged.
					value = value.Replace(longBracketStringLiteralClose, string.Empty);
				}

				// A long bracket string literal must not end with a ], a space is appended instead
				while (value.EndsWith(closingBracket, StringComparison.OrdinalIgnoreCase))
				{
					// A trailing "]" would merge with the closing "]]", so "x]" is written as [[x]
					// ]].
					value += space;
				}
			}

			// Strings without those characters are double-quoted, so abc becomes "abc".
			Write(
				string.Format(CultureInfo.InvariantCulture,
				mustBeLongBracketStringLiteral
				? longBracketStringLiteralFormat
				: doubleQuoteStringLiteralFormat,
				value));
		}

		/// <summary>
		/// Writes a variable assignment end.
		/// </summary>
		public void WriteEndAssignment()
		{
			WriteLine();
		}

		/// <summary>
		/// Writes a table start.
		/// </summary>
		public void WriteStartTable()
		{
			this.Write("{\n");
		}

		/// <summary>
		/// Writes a table field start.
		/// </summary>
		public void WriteStartTableField()
		{
			this.WriteStartTableField(null);
		}

		/// <summary>
		/// Writes a table field expression start.
		/// </summary>
		/// <param name="fieldName">Field name.</param>
		/// <exception cref="System.ArgumentException"><paramref name="fieldName"/> type is not an <see cref="int"/> or a <see cref="string"/>.</exception>
		public void WriteStartTableField(object fieldName)
		{
			// With no name the field is positional, and Lua numbers such fields 1, 2, 3 in order.
			if (fieldName == null)
			{
				return;
			}

			Type fieldNameType = fieldName.GetType();

			if (fieldNameType != typeof(int) && fieldNameType != typeof(string))
			{
				throw new ArgumentException(Strings.OnlyFieldExpressionAndFieldNamesAllowed, "fieldName");
			}

			if (fieldNameType == typeof(int))
			{
				// Integer keys use bracket syntax, so 3 becomes [3] = .
				Write(string.Format(CultureInfo.InvariantCulture, "[{0}] = ", fieldName));
			}

			if (fieldNameType == typeof(string))
			{
				// String keys are written bare and must be valid Lua identifiers.
				Write(string.Format(CultureInfo.InvariantCulture, "{0} = ", fieldName));
			}
		}

		/// <summary>
		/// Writes a table field expression end.
		/// </summary>
		public void WriteEndTableField()
		{
			// Lua accepts a separator after the last field, so every field can end the same way.
			this.Write(",\n");
		}

		/// <summary>
		/// Writes a table end.
		/// </summary>
		public void WriteEndTable()
		{
			// The newline after "}" does no harm before a following ",", since Lua ignores the
			// whitespace.
			this.Write("}\n");
		}
		#endregion

		#region - private-

		private void Write(object value)
		{
			textWriter.Write(value);
		}

		private void WriteLine()
		{
			textWriter.WriteLine();
		}
		#endregion

		#region IDisposable Implementation

		/// <summary>
		/// Releases all resources used by this <see cref="System.Lua.LuaWriter"/> object.
		/// </summary>
		/// <filterpriority>2</filterpriority>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing && textWriter != null)
			{
				// The LuaWriter owns the TextWriter it was created with and disposes it here.
				this.textWriter.Dispose();
				this.textWriter = null;
			}
		}

		#endregion
	}
}
