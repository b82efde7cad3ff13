/*
 * Inspects a LuaTable's shape when deserializing into object. It tests whether the table is a
 * 1-based numeric sequence, or whether every entry matches the given key and value types.
 */
using System.Collections;
using LuaInterface;

namespace System.Lua.Serialization
{
	internal static class LuaTableExtensions
	{
		public static bool IsArray(this LuaTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			double expectedKey = 0;
			foreach (DictionaryEntry entry in table)
			{
				// Lua numbers arrive as double. Keys must run 1, 2, 3 in enumeration order, so
				// keys 1, 3 fail at the second entry.
				if (entry.Key.GetType() != typeof(double) || expectedKey != ((double)entry.Key) - 1)
				{
					return false;
				}

				expectedKey++;
			}

			// An empty table does not count as an array.
			return expectedKey > 0;
		}

		public static bool IsDictionnary<TKeyType, TValueType>(this LuaTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			foreach (DictionaryEntry entry in table)
			{
				Type keyType = entry.Key.GetType(), expectedKeyType = typeof(TKeyType);
				Type valueType = entry.Value.GetType(), expectedValueType = typeof(TValueType);

				if ((keyType != expectedKeyType && !keyType.IsSubclassOf(expectedKeyType)) ||
					(valueType != expectedValueType && !valueType.IsSubclassOf(expectedValueType)))
				{
					return false;
				}
			}

			// An empty table passes this check.
			return true;
		}
	}
}
