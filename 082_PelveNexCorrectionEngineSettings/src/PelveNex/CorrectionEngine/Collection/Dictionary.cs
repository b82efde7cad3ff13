using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PelveNex.CorrectionEngine.Collection
{
    /// <summary>
    /// The engine's settings dictionary: string keys, values that are numbers, strings, booleans,
    /// arrays or nested dictionaries. It can be read from Lua data (a preset or stored settings).
    /// </summary>
    [Serializable]
    public class Dictionary : Dictionary<string, object>, ICloneable
    {
        public Dictionary()
        {
        }

        /// <summary>
        /// Copies the entries (not the nested values) of source; a null source gives an empty
        /// dictionary.
        /// </summary>
        public Dictionary(IDictionary<string, object> source)
            : base(source ?? new Dictionary<string, object>())
        {
        }

        protected Dictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Shallow copy, so that later writes to this dictionary don't reach the copy.
        /// </summary>
        public object Clone()
        {
            return new Dictionary(this);
        }

        /// <summary>
        /// Reads Lua data: either a chunk returning a table ("return { ... }" or a bare table), or
        /// global assignments ("Name = value" lines) whose names become the keys. Tables with only
        /// list items become object[]; others become Dictionary. Numbers are read as doubles.
        /// Returns null for an empty or unreadable chunk.
        /// </summary>
        public static Dictionary FromLuaString(string luaChunk)
        {
            if (string.IsNullOrWhiteSpace(luaChunk))
            {
                return null;
            }

            try
            {
                return new LuaDataParser(luaChunk).ParseChunk();
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the whole stream as UTF-8 Lua data (see FromLuaString); the stream is left open.
        /// </summary>
        public static Dictionary FromLuaStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                return FromLuaString(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Reads a Lua data file (see FromLuaString); a missing file throws.
        /// </summary>
        public static Dictionary FromLuaFile(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            return FromLuaString(File.ReadAllText(filePath, Encoding.UTF8));
        }

        /// <summary>
        /// Reader for the data subset of Lua: nil, booleans, numbers, strings and table
        /// constructors. Any other code throws FormatException.
        /// </summary>
        private class LuaDataParser
        {
            private readonly string text;
            private int position;

            public LuaDataParser(string text)
            {
                this.text = text;
            }

            public Dictionary ParseChunk()
            {
                this.SkipBlanks();
                if (this.Peek() == '{' || this.TryKeyword("return"))
                {
                    var value = this.ParseValue();
                    this.SkipBlanks();
                    this.Expect(';', true);
                    this.SkipBlanks();
                    this.ExpectEnd();
                    return ToDictionary(value);
                }

                var globals = new Dictionary();
                while (!this.AtEnd)
                {
                    this.TryKeyword("local");
                    var name = this.ParseName();
                    this.SkipBlanks();
                    this.Expect('=', false);
                    globals[name] = this.ParseValue();
                    this.SkipBlanks();
                    this.Expect(';', true);
                    this.SkipBlanks();
                }

                return globals;
            }

            private bool AtEnd
            {
                get { return this.position >= this.text.Length; }
            }

            private char Peek(int offset = 0)
            {
                return this.position + offset < this.text.Length ? this.text[this.position + offset] : '\0';
            }

            private static Dictionary ToDictionary(object value)
            {
                var dictionary = value as Dictionary;
                if (dictionary != null)
                {
                    return dictionary;
                }

                var array = value as object[];
                if (array != null && array.Length == 0)
                {
                    return new Dictionary();
                }

                throw new FormatException("The Lua chunk does not give a table with named fields");
            }

            private object ParseValue()
            {
                this.SkipBlanks();
                char c = this.Peek();
                if (c == '{')
                {
                    return this.ParseTable();
                }

                if (c == '"' || c == '\'')
                {
                    return this.ParseQuotedString();
                }

                if (c == '[' && (this.Peek(1) == '[' || this.Peek(1) == '='))
                {
                    return this.ParseLongString();
                }

                if (c == '-' || c == '.' || char.IsDigit(c))
                {
                    return this.ParseNumber();
                }

                if (this.TryKeyword("true"))
                {
                    return true;
                }

                if (this.TryKeyword("false"))
                {
                    return false;
                }

                if (this.TryKeyword("nil"))
                {
                    return null;
                }

                throw this.Error("value expected");
            }

            private object ParseTable()
            {
                this.position++;
                var named = new Dictionary();
                var items = new List<object>();
                while (true)
                {
                    this.SkipBlanks();
                    if (this.Peek() == '}')
                    {
                        this.position++;
                        break;
                    }

                    if (this.Peek() == '[' && this.Peek(1) != '[' && this.Peek(1) != '=')
                    {
                        this.position++;
                        var key = this.ParseValue();
                        this.SkipBlanks();
                        this.Expect(']', false);
                        this.SkipBlanks();
                        this.Expect('=', false);
                        var value = this.ParseValue();
                        if (key is double && (double)key == items.Count + 1)
                        {
                            items.Add(value);
                        }
                        else
                        {
                            named[Convert.ToString(key, CultureInfo.InvariantCulture)] = value;
                        }
                    }
                    else if (IsNameStart(this.Peek()) && this.IsAssignmentAhead())
                    {
                        var name = this.ParseName();
                        this.SkipBlanks();
                        this.Expect('=', false);
                        named[name] = this.ParseValue();
                    }
                    else
                    {
                        items.Add(this.ParseValue());
                    }

                    this.SkipBlanks();
                    if (!this.Expect(',', true) && !this.Expect(';', true))
                    {
                        this.SkipBlanks();
                        this.Expect('}', false);
                        break;
                    }
                }

                if (named.Count == 0)
                {
                    return items.ToArray();
                }

                // Mixed tables keep their list items under the Lua indices "1", "2", ...
                for (int i = 0; i < items.Count; i++)
                {
                    named[(i + 1).ToString(CultureInfo.InvariantCulture)] = items[i];
                }

                return named;
            }

            private bool IsAssignmentAhead()
            {
                int saved = this.position;
                this.ParseName();
                this.SkipBlanks();
                bool isAssignment = this.Peek() == '=' && this.Peek(1) != '=';
                this.position = saved;
                return isAssignment;
            }

            private string ParseName()
            {
                this.SkipBlanks();
                if (!IsNameStart(this.Peek()))
                {
                    throw this.Error("name expected");
                }

                int start = this.position;
                while (IsNameStart(this.Peek()) || char.IsDigit(this.Peek()))
                {
                    this.position++;
                }

                return this.text.Substring(start, this.position - start);
            }

            private object ParseNumber()
            {
                int start = this.position;
                bool negative = this.Peek() == '-';
                if (negative)
                {
                    this.position++;
                }

                if (this.Peek() == '0' && (this.Peek(1) == 'x' || this.Peek(1) == 'X'))
                {
                    this.position += 2;
                    int hexStart = this.position;
                    while (Uri.IsHexDigit(this.Peek()))
                    {
                        this.position++;
                    }

                    double hex = long.Parse(this.text.Substring(hexStart, this.position - hexStart), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    return negative ? -hex : hex;
                }

                while (char.IsDigit(this.Peek()) || this.Peek() == '.' || this.Peek() == 'e' || this.Peek() == 'E'
                       || ((this.Peek() == '-' || this.Peek() == '+') && (this.Peek(-1) == 'e' || this.Peek(-1) == 'E')))
                {
                    this.position++;
                }

                double number;
                if (!double.TryParse(this.text.Substring(start, this.position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    throw this.Error("invalid number");
                }

                return number;
            }

            private string ParseQuotedString()
            {
                char quote = this.text[this.position++];
                var builder = new StringBuilder();
                while (true)
                {
                    if (this.AtEnd || this.Peek() == '\n')
                    {
                        throw this.Error("unfinished string");
                    }

                    char c = this.text[this.position++];
                    if (c == quote)
                    {
                        return builder.ToString();
                    }

                    if (c != '\\')
                    {
                        builder.Append(c);
                        continue;
                    }

                    char escaped = this.text[this.position++];
                    switch (escaped)
                    {
                        case 'n': builder.Append('\n'); break;
                        case 't': builder.Append('\t'); break;
                        case 'r': builder.Append('\r'); break;
                        case 'a': builder.Append('\a'); break;
                        case 'b': builder.Append('\b'); break;
                        case 'f': builder.Append('\f'); break;
                        case 'v': builder.Append('\v'); break;
                        case '\n': builder.Append('\n'); break;
                        default:
                            if (char.IsDigit(escaped))
                            {
                                // \ddd: up to three decimal digits give a byte value.
                                int code = escaped - '0';
                                for (int i = 0; i < 2 && char.IsDigit(this.Peek()); i++)
                                {
                                    code = (code * 10) + (this.text[this.position++] - '0');
                                }

                                builder.Append((char)code);
                            }
                            else
                            {
                                builder.Append(escaped);
                            }

                            break;
                    }
                }
            }

            private string ParseLongString()
            {
                int level = this.ReadLongBracketLevel();
                string close = "]" + new string('=', level) + "]";
                int end = this.text.IndexOf(close, this.position, StringComparison.Ordinal);
                if (end < 0)
                {
                    throw this.Error("unfinished long string");
                }

                // A newline right after the opening bracket is not part of the string.
                int start = this.position;
                if (this.Peek() == '\r')
                {
                    start++;
                }

                if (start < this.text.Length && this.text[start] == '\n')
                {
                    start++;
                }

                this.position = end + close.Length;
                return start <= end ? this.text.Substring(start, end - start) : string.Empty;
            }

            private int ReadLongBracketLevel()
            {
                this.position++;
                int level = 0;
                while (this.Peek() == '=')
                {
                    level++;
                    this.position++;
                }

                if (this.Peek() != '[')
                {
                    throw this.Error("long bracket expected");
                }

                this.position++;
                return level;
            }

            private void SkipBlanks()
            {
                while (!this.AtEnd)
                {
                    if (char.IsWhiteSpace(this.Peek()))
                    {
                        this.position++;
                    }
                    else if (this.Peek() == '-' && this.Peek(1) == '-')
                    {
                        this.position += 2;
                        if (this.Peek() == '[' && (this.Peek(1) == '[' || this.Peek(1) == '='))
                        {
                            this.ParseLongString();
                        }
                        else
                        {
                            while (!this.AtEnd && this.Peek() != '\n')
                            {
                                this.position++;
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            private bool TryKeyword(string keyword)
            {
                if (string.CompareOrdinal(this.text, this.position, keyword, 0, keyword.Length) == 0
                    && !IsNameStart(this.Peek(keyword.Length)) && !char.IsDigit(this.Peek(keyword.Length)))
                {
                    this.position += keyword.Length;
                    return true;
                }

                return false;
            }

            private bool Expect(char c, bool optional)
            {
                if (this.Peek() == c && !this.AtEnd)
                {
                    this.position++;
                    return true;
                }

                if (optional)
                {
                    return false;
                }

                throw this.Error("'" + c + "' expected");
            }

            private void ExpectEnd()
            {
                if (!this.AtEnd)
                {
                    throw this.Error("end of chunk expected");
                }
            }

            private static bool IsNameStart(char c)
            {
                return c == '_' || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
            }

            private FormatException Error(string message)
            {
                return new FormatException(string.Format(CultureInfo.InvariantCulture, "Lua data: {0} at offset {1}", message, this.position));
            }
        }
    }
}
