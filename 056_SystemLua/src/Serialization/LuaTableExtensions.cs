/*
 * Classifies a LuaInterface table by its entries: as a sequence keyed 1 to n, or as a map whose
 * every key and value fit given types.
 */
using System.Collections;
using LuaInterface;

namespace System.Lua.Serialization
{
    internal static class LuaTableExtensions
    {
        public static bool IsArray(this LuaTable table)
        {
            if (table == null) { throw new ArgumentNullException("table"); }

            // Keys must arrive as doubles 1, 2, 3 in enumeration order: keys 1,2,3 run expectedKey
            // up to 3 and give true, while keys 1,3 fail at 3 because 3 - 1 is not 1.
            var expectedKey = 0.0;
            foreach (DictionaryEntry tableEntry in table)
            {
                if ((tableEntry.Key.GetType() != typeof(double))
                    || (expectedKey != ((double)tableEntry.Key) - 1.0))
                {
                    return false;
                }
                expectedKey++;
            }

            // An empty table is not an array.
            return expectedKey > 0.0;
        }

        public static bool IsDictionnary<TKeyType, TValueType>(
            this LuaTable table)
        {
            if (table == null) { throw new ArgumentNullException("table"); }

            foreach (DictionaryEntry tableEntry in table)
            {
                var keyType = tableEntry.Key.GetType();
                var expectedKeyType = typeof(TKeyType);
                var valueType = tableEntry.Value.GetType();
                var expectedValueType = typeof(TValueType);
                // Types match exactly or by base class; IsSubclassOf ignores interfaces, and an
                // empty table gives true.
                if ((keyType != expectedKeyType
                     && (!keyType.IsSubclassOf(expectedKeyType)))
                    || (valueType != expectedValueType
                        && (!valueType.IsSubclassOf(expectedValueType))))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
