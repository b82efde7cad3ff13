// Stand-in for LuaInterface.LuaTable (the LuaInterface library is not served): wraps an NLua.LuaTable.
using System.Collections;
using System.Collections.Specialized;

namespace LuaInterface
{
	/// <summary>
	/// A Lua table; enumerating it gives <see cref="DictionaryEntry"/> items, keys and values
	/// with LuaInterface's types (numbers as <see cref="double"/>, tables as <see cref="LuaTable"/>).
	/// </summary>
	public class LuaTable : IEnumerable
	{
		private readonly NLua.LuaTable table;

		internal LuaTable(NLua.LuaTable table)
		{
			this.table = table;
		}

		public ICollection Keys
		{
			get { return this.ReadEntries().Keys; }
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return this.ReadEntries().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private OrderedDictionary ReadEntries()
		{
			// In Lua's own traversal order (an array part comes as 1, 2, 3...).
			var entries = new OrderedDictionary();
			IDictionaryEnumerator enumerator = this.table.GetEnumerator();
			while (enumerator.MoveNext())
			{
				entries[Lua.FromNLua(enumerator.Key)] = Lua.FromNLua(enumerator.Value);
			}

			return entries;
		}
	}
}
