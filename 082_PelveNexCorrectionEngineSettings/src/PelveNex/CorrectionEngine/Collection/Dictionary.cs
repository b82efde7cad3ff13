using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LuaInterface;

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
                using (var lua = new Lua())
                {
                    // Run as data in an empty environment (no libraries), first as an expression
                    // like Lua's own prompt does (a bare table), else as a chunk; the environment
                    // keeps the globals it sets.
                    lua["chunk"] = luaChunk;
                    var value = FromLuaValue(lua.DoString(
                        "local env = {}\n"
                        + "local f = load('return ' .. chunk, '=data', 't', env) or assert(load(chunk, '=data', 't', env))\n"
                        + "local result = f()\n"
                        + "if result == nil then return env end\n"
                        + "return result")[0]);
                    var array = value as object[];
                    return array != null && array.Length == 0 ? new Dictionary() : value as Dictionary;
                }
            }
            catch (LuaException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static object FromLuaValue(object value)
        {
            var table = value as LuaTable;
            if (table == null)
            {
                if (value is string || value is double || value is bool)
                {
                    return value;
                }

                throw new FormatException("Lua data holds a value that is not data");
            }

            // A table with only the keys 1..n is a list; mixed tables keep list items under "1", "2"...
            var named = new Dictionary();
            bool isList = true;
            foreach (DictionaryEntry entry in table)
            {
                named[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = FromLuaValue(entry.Value);
                isList &= entry.Key is double;
            }

            var items = new object[named.Count];
            for (int i = 0; i < items.Length && isList; i++)
            {
                isList = named.TryGetValue((i + 1).ToString(CultureInfo.InvariantCulture), out items[i]);
            }

            return isList ? items : named;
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
    }
}
