/*
 * Converts between DateTime and POSIX time: output is a bare count of whole seconds since Epoch,
 * input is a double of seconds added back onto Epoch. ReturnsLiteral is true, so LuaWriter writes
 * the number unquoted.
 */
using System.ComponentModel;
using System.Globalization;

namespace System.Lua.Converters
{
    internal class PosixDateTimeConverter : LuaTypeConverter<DateTimeConverter>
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

                // The subtraction ignores DateTime.Kind. Math.Floor rounds toward negative
                // infinity: 86430.7 seconds after Epoch gives "86430", and 0.5 seconds before it
                // gives "-1".
                return Math.Floor((dateTime - Epoch).TotalSeconds)
                             .ToString(CultureInfo.InvariantCulture);
            }

            return base.ConvertTo(value, targetType);
        }

        public override bool CanConvertFrom(Type sourceType)
        {
            if (sourceType == typeof(double)) { return true; }

            return base.CanConvertFrom(sourceType);
        }

        public override object ConvertFrom(object value)
        {
            if (value is double)
            {
                // The result has Kind Unspecified; seconds outside the DateTime range throw
                // ArgumentOutOfRangeException.
                return Epoch.AddSeconds((double)value);
            }

            return base.ConvertFrom(value);
        }

        public override bool ReturnsLiteral
        {
            get { return true; }
        }

        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
    }
}
