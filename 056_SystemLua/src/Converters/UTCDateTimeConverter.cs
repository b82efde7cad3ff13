/*
 * Converts DateTime to round-trip ISO 8601 text and parses text back into UTC; ReturnsLiteral
 * stays false, so LuaWriter quotes the text.
 */
using System.ComponentModel;

namespace System.Lua.Converters
{
    internal class UTCDateTimeConverter : LuaTypeConverter<DateTimeConverter>
    {
        public override bool CanConvertTo(Type targetType)
        {
            if (targetType == typeof(string)) { return true; }

            return base.CanConvertTo(targetType);
        }

        public override object ConvertTo(object value, Type targetType)
        {
            if (targetType == typeof(string) && value is DateTime)
            {
                var dateTime = (DateTime)value;

                // "o" keeps seven fractional digits and shows the Kind: Utc ends in Z, Local in an
                // offset, Unspecified in neither; the value is not converted to UTC first.
                return dateTime.ToString("o");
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
                // Parsing uses the current culture; ToUniversalTime treats an Unspecified result
                // as local time.
                return DateTime.Parse(value as string).ToUniversalTime();
            }

            return base.ConvertFrom(value);
        }
    }
}
