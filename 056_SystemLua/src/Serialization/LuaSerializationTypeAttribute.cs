/*
 * Tags a class or interface with a LuaSerializationTypes value and reads it back through a
 * per-type cache, so a type's attributes are reflected over only on a cache miss.
 */
using PelveNex.DataBinding.Base;

namespace System.Lua.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface,
        AllowMultiple = false, Inherited = true)]
    public class LuaSerializationTypeAttribute : Attribute
    {
        public LuaSerializationTypeAttribute(LuaSerializationTypes type)
        {
            SerializationType = type;
        }

        public LuaSerializationTypes SerializationType { get; private set; }

        private static readonly SafeDictionary<Type, LuaSerializationTypes>
            attributesCache = new SafeDictionary<Type, LuaSerializationTypes>();

        public static LuaSerializationTypes ReadFromType(Type type)
        {
            if (type == null) { throw new NullReferenceException("type"); }

            var returnValue = LuaSerializationTypes.Unknown;
            // A hit returns the cached value directly.
            if (!attributesCache.TryGetValue(type, out returnValue))
            {
                using (attributesCache.SyncLock.ReadUpgradableLock())
                using (attributesCache.SyncLock.WriteLock())
                {
                    // Checked again under the locks because another caller may have added the type
                    // after TryGetValue missed; Add is then skipped.
                    if (!attributesCache.ContainsKey(type))
                    {
                        var attributes = type.GetCustomAttributes(
                            typeof(LuaSerializationTypeAttribute), true);
                        // With inherit true a base class's attribute also counts; the first entry
                        // is taken.
                        if (attributes.Length > 0)
                        {
                            returnValue = ((LuaSerializationTypeAttribute)
                                           attributes[0]).SerializationType;
                        }
                        // Types without the attribute are cached as Unknown too, so they are not
                        // searched again.
                        attributesCache.Add(type, returnValue);
                    }
                }
            }

            return returnValue;
        }

        public enum LuaSerializationTypes
        {
            /// <summary>
            /// Unknown is the default value, 0, and the result for an untagged type.
            /// </summary>
            Unknown,
            Literal,
            Class,
            Array,
            Dictionnary,

            // Named by 074's CorrectionSettings as Instance | Table: a class instance written
            // as a Lua table of its properties, i.e. the same handling as Class.
            Instance = Class,
            Table = Class
        }
    }
}
