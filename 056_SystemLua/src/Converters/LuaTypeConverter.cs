/*
 * Wraps a System.ComponentModel TypeConverter behind ILuaTypeConverter; each virtual member
 * forwards to it, and subclasses override them to change how a type is written to or read from Lua
 * text.
 */
using System.ComponentModel;

namespace System.Lua.Converters
{
    internal class LuaTypeConverter : ILuaTypeConverter
    {
        public LuaTypeConverter(TypeConverter typeConverter)
        {
            if (typeConverter == null) { throw new ArgumentNullException("typeConverter"); }

            this.typeConverter = typeConverter;
        }


        protected readonly TypeConverter typeConverter;


        public string ConvertToString(object value)
        {
            // The cast needs ConvertTo to return a string or null for a string target; any other
            // object throws InvalidCastException.
            return (string)ConvertTo(value, typeof(string));
        }

        public object ConvertFromString(string value)
        {
            return ConvertFrom(value);
        }

        public virtual bool CanConvertFrom(Type type)
        {
            return typeConverter.CanConvertFrom(type);
        }

        public virtual bool CanConvertTo(Type targetType)
        {
            return typeConverter.CanConvertTo(targetType);
        }

        public virtual object ConvertFrom(object value)
        {
            return typeConverter.ConvertFrom(value);
        }

        public virtual object ConvertTo(object value, Type targetType)
        {
            return typeConverter.ConvertTo(value, targetType);
        }

        /// <summary>
        /// False tells LuaWriter to put the converted text inside a Lua string literal; subclasses
        /// return true when their text is already valid Lua, such as a number or keyword.
        /// </summary>
        public virtual bool ReturnsLiteral
        {
            get { return false; }
        }
    }
}
