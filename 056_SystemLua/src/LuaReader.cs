/*
 * Runs a Lua chunk in its own LuaInterface runtime and exposes the resulting globals by path. The
 * global count taken before the chunk runs lets VariableCount report only what the chunk added.
 * Chunk errors are traced and rethrown as CouldNotInterpretException, and the reader owns the
 * runtime until Dispose.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using LuaInterface;

namespace System.Lua
{
    public sealed class LuaReader : IDisposable
    {
        private LuaInterface.Lua luaRuntime;
        private int builtInCount;

        private LuaReader(string chunk)
        {
            if (chunk == null) { throw new ArgumentNullException("chunk"); }

            luaRuntime = new LuaInterface.Lua();
            // Counted before DoString so built-in library globals are excluded; a chunk "a = 1 b =
            // 2" then gives VariableCount 2.
            builtInCount = luaRuntime.GetTable("_G").Keys.Count;
            try
            {
                luaRuntime.DoString(chunk);
            }
            catch (LuaException exception)
            {
                Trace.TraceError("Could not interpret Lua chunk: " +
                                 exception.Message);
                Trace.TraceInformation("Chunk: " + chunk);
                throw new CouldNotInterpretException(
                    Strings.CouldNotParseMessage, exception);
            }
        }

        private LuaReader(TextReader textReader)
            : this(textReader.ReadToEnd()) { }

        public bool IsVariableDefined(string variableName)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            // A null from the indexer counts as not defined.
            return this[variableName] != null;
        }

        public int VariableCount
        {
            // A chunk that removes built-in globals lowers this count, which can then fall below
            // zero.
            get { return luaRuntime.GetTable("_G").Keys.Count - builtInCount; }
        }

        public object this[string fullPath]
        {
            get { return luaRuntime[fullPath]; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The null check makes repeated Dispose calls harmless; afterwards luaRuntime is null,
            // so no other member may be used.
            if (disposing && luaRuntime != null)
            {
                luaRuntime.Dispose();
                luaRuntime = null;
            }
        }

        public static LuaReader Create()
        {
            // An empty chunk gives a reader holding only built-ins, with VariableCount 0.
            return new LuaReader(string.Empty);
        }

        public static LuaReader Create(string chunk)
        {
            if (chunk == null) { throw new ArgumentNullException("chunk"); }

            return new LuaReader(chunk);
        }

        public static LuaReader Create(TextReader textReader)
        {
            if (textReader == null)
            {
                throw new ArgumentNullException("textReader");
            }

            return new LuaReader(textReader);
        }
    }

    [Serializable]
    public class CouldNotInterpretException : Exception
    {
        public CouldNotInterpretException() { }

        public CouldNotInterpretException(string message,
                                          Exception innerException)
            : base(message, innerException) { }

        public CouldNotInterpretException(string message) : base(message) { }

        /// <summary>
        /// Lets the runtime rebuild the exception from SerializationInfo when it is deserialized.
        /// </summary>
        protected CouldNotInterpretException(SerializationInfo info,
                                             StreamingContext context)
            : base(info, context) { }
    }
}
