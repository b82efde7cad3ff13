/*
 * Picks the ILuaTypeConverter for a type: a fixed table supplies the Lua-specific converters for
 * double, float, bool, DateTime and Guid, and any other type gets a new wrapper around
 * TypeDescriptor's converter.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace System.Lua.Converters
{
    internal static class LuaTypeDescriptor
    {
        /// <summary>
        /// These instances are shared by every caller, so they must hold no per-call state; lookup
        /// is by exact type.
        /// </summary>
        static readonly Dictionary<Type, ILuaTypeConverter> CustomTypeConverters
            = new Dictionary<Type, ILuaTypeConverter>
                    {
                        { typeof(double), new DoubleNumberConverter() },
                        { typeof(float), new FloatNumberConverter() },
                        { typeof(bool), new BooleanConverter() },
                        { typeof(DateTime), new UTCDateTimeConverter() },
                        { typeof(Guid), new GuidTypeConverter() }
                    };

        public static ILuaTypeConverter GetConverter(Type type)
        {
            if (type == null) { throw new ArgumentNullException("type"); }

            if (!CustomTypeConverters.ContainsKey(type))
            {
                return new LuaTypeConverter(TypeDescriptor.GetConverter(type));
            }

            return CustomTypeConverters[type];
        }

        public static ILuaTypeConverter GetConverter(object component)
        {
            if (component == null) { throw new ArgumentNullException("component"); }

            // Uses the runtime type, so a bool boxed as object still finds BooleanConverter.
            return GetConverter(component.GetType());
        }
    }
}
