/*
 * Emits Lua source to a TextWriter. An assignment is WriteStartAssignment, one literal or table,
 * then WriteEndAssignment; a table is WriteStartTable, then per field WriteStartTableField, a
 * value and WriteEndTableField, then WriteEndTable, and tables can nest as field values. The
 * writer keeps no state beyond the TextWriter and does not check this order. Integers are written
 * directly, other values through the converters from LuaTypeDescriptor.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace System.Lua
{
    public sealed class LuaWriter : IDisposable
    {
        private const string nilExpression = "nil";
        private const string longBracketStringLiteralFormat = "[[{0}]]";
        private const string doubleQuoteStringLiteralFormat = "\"{0}\"";
        private const string longBracketStringLiteralClose = "]]";
        private const string closingBracket = "]";
        private const char space = ' ';
        /// <summary>
        /// A string containing any of these would need escaping inside double quotes, so it is
        /// written as a long bracket string instead.
        /// </summary>
        private static readonly string[] NeedsLongBracket = new[]
                    { "\r", "\n", "\"", @"\" };

        /// <summary>
        /// Reserved words cannot be used in the name = field form, so IsLuaIdentifier rejects them.
        /// </summary>
        private static readonly string[] LuaKeywords = new[]
                    {
                        "and", "break", "do", "else", "elseif", "end", "false",
                        "for", "function", "goto", "if", "in", "local", "nil",
                        "not", "or", "repeat", "return", "then", "true",
                        "until", "while"
                    };

        /// <summary>
        /// Matched by exact type, so sbyte, ushort, uint, ulong and decimal take the converter
        /// path.
        /// </summary>
        private static readonly Type[] LiteralTypes = new[]
                                                      {
                                                          typeof(byte),
                                                          typeof(short),
                                                          typeof(int),
                                                          typeof(long)
                                                      };

        private TextWriter textWriter;

        private LuaWriter(TextWriter textWriter)
        {
            if (textWriter == null) { throw new ArgumentNullException("textWriter"); }

            this.textWriter = textWriter;
        }


        public static LuaWriter Create(TextWriter textWriter)
        {
            if (textWriter == null) { throw new ArgumentNullException("textWriter"); }

            return new LuaWriter(textWriter);
        }


        public void WriteStartAssignment(string variableName)
        {
            if (variableName == null) { throw new ArgumentNullException("variableName"); }

            Write(string.Format(CultureInfo.InvariantCulture,
                                "{0} = ",
                                variableName));
        }

        public void WriteLiteralExpression(object value)
        {
            if (value == null)
            {
                Write(nilExpression);
                return;
            }
            var valueType = value.GetType();
            // Integer values print as plain digits, which are already a valid Lua number.
            if (LiteralTypes.Contains(valueType))
            {
                Write(value);
            }
            else
            {
                var converter = Converters.LuaTypeDescriptor.GetConverter(value);
                if (converter != null)
                {
                    var convertedValue = converter.ConvertToString(value);
                    // The number, bool and POSIX time converters produce Lua source directly;
                    // others, such as the Guid and UTC DateTime ones, produce text that must be
                    // quoted.
                    if (converter.ReturnsLiteral)
                    {
                        Write(convertedValue);
                        return;
                    }
                    WriteStringLiteralExpression(convertedValue);
                }
                else
                {
                    throw new ArgumentException(Strings.ValueTypeConverterMissing,
                        "value");
                }
            }
        }

        private void WriteStringLiteralExpression(string value)
        {
            var needsLiteralClass = value.ContainsAny(NeedsLongBracket);
            while (needsLiteralClass && value.Contains(longBracketStringLiteralClose))
            {
                // Removing every "]]" keeps the content from closing the long bracket early;
                // "a]]b" inside a multi-line value is written as "ab".
                value = value.Replace(longBracketStringLiteralClose, string.Empty);
            }
            while (needsLiteralClass && value.EndsWith(closingBracket, StringComparison.OrdinalIgnoreCase))
            {
                // A trailing "]" would merge with the closing "]]" into "]]]", which Lua reads as
                // the close followed by a stray "]"; the space separates them, so content ending
                // "x]" is written "x] ]]".
                value = value + space;
            }
            // Without a long bracket the value holds no quote, backslash or line break, so
            // wrapping it in double quotes needs no escaping.
            Write(string.Format(
                CultureInfo.InvariantCulture,
                needsLiteralClass
                    ? longBracketStringLiteralFormat
                    : doubleQuoteStringLiteralFormat,
                value));
        }

        public void WriteEndAssignment()
        {
            WriteLine();
        }


        public void WriteStartTable()
        {
            Write("{\n");
        }

        public void WriteStartTableField()
        {
            WriteStartTableField(null);
        }

        public void WriteStartTableField(object fieldName)
        {
            // With no name nothing is written, and the value becomes a positional entry of the
            // table constructor.
            if (fieldName == null) { return; }

            var fieldNameType = fieldName.GetType();

            if (fieldNameType != typeof(int) && fieldNameType != typeof(string))
            {
                throw new ArgumentException(
                    Strings.OnlyFieldExpressionAndFieldNamesAllowed, "fieldName");
            }

            if (fieldNameType == typeof(int))
            {
                Write(string.Format(CultureInfo.InvariantCulture, "[{0}] = ", fieldName));
            }
            if (fieldNameType == typeof(string))
            {
                var name = (string)fieldName;
                // "count" gives "count = ", while "first name" or "end" gives ["first name"] = and
                // ["end"] = .
                if (IsLuaIdentifier(name))
                {
                    Write(string.Format(CultureInfo.InvariantCulture, "{0} = ", name));
                }
                else
                {
                    Write(string.Format(CultureInfo.InvariantCulture, "[{0}] = ", QuoteFieldName(name)));
                }
            }
        }

        private static bool IsLuaIdentifier(string name)
        {
            // Only ASCII letters, digits and underscore count, and the first may not be a digit;
            // an empty name is false and gets quoted as [""].
            if (name.Length == 0 || (name[0] >= '0' && name[0] <= '9')) { return false; }
            foreach (var c in name)
            {
                if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')
                      || (c >= '0' && c <= '9') || c == '_'))
                {
                    return false;
                }
            }
            return !LuaKeywords.Contains(name);
        }

        private static string QuoteFieldName(string name)
        {
            var builder = new StringBuilder("\"");
            foreach (var c in name)
            {
                if (c == '\\' || c == '"')
                {
                    // Backslash and double quote are escaped so the key stays inside its quotes.
                    builder.Append('\\').Append(c);
                }
                else if (c < ' ' || c == '\x7f')
                {
                    // Control characters become a three-digit decimal escape, e.g. tab is \009;
                    // the fixed width keeps a following digit out of the escape, so tab then "1"
                    // is \0091.
                    builder.Append('\\').Append(((int)c).ToString("000", CultureInfo.InvariantCulture));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.Append('"').ToString();
        }

        public void WriteEndTableField()
        {
            // Lua allows a separator after the last field, so every field can end with a comma.
            Write(",\n");
        }

        public void WriteEndTable()
        {
            Write("}\n");
        }


        private void Write(object value) { textWriter.Write(value); }

        private void WriteLine() { textWriter.WriteLine(); }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The null check makes repeated calls harmless; the caller's TextWriter is closed here
            // as well.
            if (disposing && textWriter != null)
            {
                textWriter.Dispose();
                textWriter = null;
            }
        }
    }
}
