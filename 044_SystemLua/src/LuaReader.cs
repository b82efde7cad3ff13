using System.Diagnostics;
using System.IO;
using LuaInterface;

namespace System.Lua
{
	/// <summary>
	/// Represents a reader used to read Lua code and parse variables and functions.
	/// </summary>
	public sealed class LuaReader : IDisposable
	{
		private LuaInterface.Lua luaRuntime;
		/// <summary>
		/// Number of globals a fresh runtime already has, so VariableCount reports only what the
		/// chunk added.
		/// </summary>
		private int builtInCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="System.Lua.LuaReader"/> class with a chunk.
		/// </summary>
		/// <param name="chunk">Chunk.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="chunk"/> is null.</exception>
		/// <exception cref="CouldNotInterpretException"><paramref name="chunk"/> could not be interpreted as valid Lua code.</exception>
		private LuaReader(string chunk)
		{
			if (chunk == null)
			{
				throw new ArgumentNullException("chunk");
			}

			this.luaRuntime = new LuaInterface.Lua();
			// Must be read before DoString; counting afterwards would include the chunk's own
			// globals.
			this.builtInCount = luaRuntime.GetTable("_G").Keys.Count;
			try
			{
				luaRuntime.DoString(chunk);
			}
			catch (LuaException ex)
			{
				// The failure is traced together with the whole chunk, then rethrown as
				// CouldNotInterpretException with the LuaException inside.
				Trace.TraceError("Could not interpret Lua chunk: " + ex.Message);
				Trace.TraceInformation("Chunk: " + chunk);
				throw new CouldNotInterpretException(Strings.CouldNotParseMessage, ex);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="System.Lua.LuaReader"/> class with a text reader using
		/// methods of the <see cref="Create(string)"/> method.
		/// </summary>
		/// <param name="textReader">Text reader.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="textReader"/> is null.</exception>
		private LuaReader(TextReader textReader)
			: this(textReader.ReadToEnd())
		{
		}

		/// <summary>
		/// Gets a value indicating if a variable is defined.
		/// </summary>
		/// <returns><c>true</c>, if a variable is defined, <c>false</c> otherwise.</returns>
		/// <param name="variableName">Variable name.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="variableName"/> is null.</exception>
		public bool IsVariableDefined(string variableName)
		{
			if (variableName == null)
			{
				throw new ArgumentNullException("variableName");
			}

			// Undefined means the lookup returned null, so anything the runtime reports as null
			// counts as undefined.
			return this[variableName] != null;
		}

		/// <summary>
		/// Gets the number of variables that are defined.
		/// </summary>
		/// <value>The number of variables that are defined</value>
		public int VariableCount
		{
			get
			{
				// With 40 built-ins and a chunk defining a and b, this gives 42 - 40 = 2;
				// reassigning a built-in adds nothing, and removing one lowers the count.
				return luaRuntime.GetTable("_G").Keys.Count - builtInCount;
			}
		}

		/// <summary>
		/// Gets the <see cref="System.Lua.LuaReader"/> variable with the specified name.
		/// </summary>
		/// <param name="fullPath">Path of the object to retrieve.</param>
		/// <remarks>The full path consists of a simple name refers to a variable in the global
		/// environment. Names of the form name1.name2. ... .namen refer to fields inside tables.</remarks>
		public object this[string fullPath]
		{
			get { return this.luaRuntime[fullPath]; }
		}

		/// <summary>
		/// Releases all resources used by this <see cref="System.Lua.LuaReader"/> object.
		/// </summary>
		/// <filterpriority>2</filterpriority>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// A second call does nothing, since the runtime reference is cleared after the first.
			if (disposing && this.luaRuntime != null)
			{
				this.luaRuntime.Dispose();
				this.luaRuntime = null;
			}
		}

		/// <summary>
		/// Creates a Lua reader without chunk.
		/// </summary>
		/// <returns>The reader.</returns>
		public static LuaReader Create()
		{
			return new LuaReader(string.Empty);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="System.Lua.LuaReader"/> class with a chunk.
		/// </summary>
		/// <param name="chunk">Chunk.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="chunk"/> is null.</exception>
		/// <exception cref="CouldNotInterpretException"><paramref name="chunk"/> could not be interpreted as valid Lua code.</exception>
		public static LuaReader Create(string chunk)
		{
			if (chunk == null)
			{
				throw new ArgumentNullException("chunk");
			}

			return new LuaReader(chunk);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="System.Lua.LuaReader"/> class
		/// with a text reader using methods of the <see cref="Create(string)"/> method.
		/// </summary>
		/// <param name="textReader">Text reader.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="textReader"/> is null.</exception>
		/// <exception cref="CouldNotInterpretException"><paramref name="textReader"/> does not contain valid Lua code.</exception>
		public static LuaReader Create(TextReader textReader)
		{
			// Checked here because the private constructor reads the stream in its initializer,
			// before any body check could run.
			if (textReader == null)
			{
				throw new ArgumentNullException("textReader");
			}

			return new LuaReader(textReader);
		}
	}
}
