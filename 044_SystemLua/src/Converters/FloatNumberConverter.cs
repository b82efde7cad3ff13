/*
 * Converts floats to and from text with the invariant culture, mirroring the double converter.
 * Other cases go to the framework SingleConverter, and ReturnsLiteral keeps the writer from
 * quoting the result.
 */
using System.ComponentModel;
using System.Globalization;

namespace System.Lua.Converters
{
	internal class FloatNumberConverter : LuaTypeConverter<SingleConverter>
	{
		#region ILuaTypeConverter implementation

		public override bool CanConvertTo(Type targetType)
		{
			if (targetType == typeof(string))
			{
				return true;
			}

			return base.CanConvertTo(targetType);
		}

		public override object ConvertTo(object value, Type targetType)
		{
			if (targetType == typeof(string) && value is float)
			{
				return Converter.ConvertToString(null, CultureInfo.InvariantCulture, value);
			}

			return base.ConvertTo(value, targetType);
		}

		public override bool CanConvertFrom(Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(sourceType);
		}

		public override object ConvertFrom(object value)
		{
			if (value is string)
			{
				// Parsing is invariant as well, so "2.5" reads as 2.5 in any culture; malformed
				// text throws a FormatException.
				return float.Parse((string)value, CultureInfo.InvariantCulture);
			}

			return base.ConvertFrom(value);
		}

		public override bool ReturnsLiteral
		{
			get
			{
				return true;
			}
		}
		#endregion
	}
}
