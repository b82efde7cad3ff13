/*
 * Converts Guids to upper-case text and back; ReturnsLiteral is not overridden and stays false, so
 * LuaWriter writes the text as a quoted Lua string.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace System.Lua.Converters
{
    internal class GuidTypeConverter : LuaTypeConverter<GuidConverter>
    {
        public override bool CanConvertTo(Type targetType)
        {
            if (targetType == typeof(string)) { return true; }

            return base.CanConvertTo(targetType);
        }

        public override object ConvertTo(object value, Type targetType)
        {
            if (targetType == typeof(string) && value is Guid)
            {
                // ToString() gives 32 lower-case hex digits in hyphen-separated groups; ToUpper
                // makes every Guid serialize in upper case.
                return ((Guid)value).ToString().ToUpper();
            }

            return base.ConvertTo(value, targetType);
        }

        public override bool CanConvertFrom(Type sourceType)
        {
            if (sourceType == typeof(string)) { return true; }

            return base.CanConvertFrom(sourceType);
        }

        public override object ConvertFrom(object value)
        {
            if (value is string)
            {
                // Text that is not in a Guid format throws FormatException.
                return new Guid((value as string).ToUpper());
            }

            return base.ConvertFrom(value);
        }
    }
}
