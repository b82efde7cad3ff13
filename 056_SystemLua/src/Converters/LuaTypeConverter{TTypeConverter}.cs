/*
 * Lets a subclass name the TypeConverter type it wraps; the base receives a fresh instance, and
 * Converter hands it back typed.
 */
using System.ComponentModel;

namespace System.Lua.Converters
{
    internal class LuaTypeConverter<TTypeConverter> : LuaTypeConverter
        where TTypeConverter : TypeConverter, new()
    {
        protected LuaTypeConverter()
            : base(Activator.CreateInstance<TTypeConverter>()) { }

        protected TTypeConverter Converter
        {
            get { return (TTypeConverter)typeConverter; }
        }
    }
}
