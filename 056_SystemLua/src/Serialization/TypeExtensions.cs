namespace System.Lua.Serialization
{
    internal static class TypeExtensions
    {
        public static bool IsDictionary(this Type type)
        {
            if (type == null) { throw new ArgumentNullException("type"); }

            // Both the non-generic and the generic interface are looked up by name, so a type
            // implementing only IDictionary<K,V> fails.
            return type.GetInterface("IDictionary") != null
                   && type.GetInterface("IDictionary`2") != null;
        }

        public static bool IsLiteral(this Type type)
        {
            if (type == null) { throw new ArgumentNullException("type"); }

            // Any primitive counts, plus string, DateTime and Guid; decimal is not primitive.
            return type.IsPrimitive || type == typeof(string)
                   || type == typeof(DateTime) || type == typeof(Guid);
        }
    }
}
