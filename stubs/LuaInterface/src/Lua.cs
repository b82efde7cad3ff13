// Stand-in for LuaInterface.Lua (the LuaInterface library is not served): hands on to NLua.Lua.
namespace LuaInterface
{
	/// <summary>
	/// A Lua state. Values read from it keep LuaInterface's types: every Lua number is a
	/// <see cref="double"/> (NLua gives Lua 5.4 integers as <see cref="long"/>) and tables are
	/// <see cref="LuaTable"/>.
	/// </summary>
	public class Lua : System.IDisposable
	{
		private NLua.Lua lua = new NLua.Lua();

		/// <summary>
		/// Runs a chunk of Lua code.
		/// </summary>
		/// <exception cref="LuaException">The chunk does not parse or fails while running.</exception>
		public object[] DoString(string chunk)
		{
			try
			{
				object[] results = this.lua.DoString(chunk);
				if (results == null)
				{
					return null;
				}

				for (int i = 0; i < results.Length; i++)
				{
					results[i] = FromNLua(results[i]);
				}

				return results;
			}
			catch (NLua.Exceptions.LuaException ex)
			{
				throw new LuaException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Gets the table at the path (a global name, or name1.name2... for fields of tables).
		/// </summary>
		public LuaTable GetTable(string fullPath)
		{
			return this[fullPath] as LuaTable;
		}

		/// <summary>
		/// Gets or sets the value at the path (a global name, or name1.name2... for fields of tables).
		/// </summary>
		public object this[string fullPath]
		{
			get { return FromNLua(this.lua[fullPath]); }
			set { this.lua[fullPath] = value; }
		}

		public void Dispose()
		{
			if (this.lua != null)
			{
				this.lua.Dispose();
				this.lua = null;
			}
		}

		internal static object FromNLua(object value)
		{
			if (value is long)
			{
				return (double)(long)value;
			}

			var table = value as NLua.LuaTable;
			if (table != null)
			{
				return new LuaTable(table);
			}

			return value;
		}
	}
}
