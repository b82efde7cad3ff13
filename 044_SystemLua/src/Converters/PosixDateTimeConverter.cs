/*
 * Maps a DateTime to whole seconds since the 1970 epoch as unquoted number text, and maps a double
 * seconds count back to a DateTime.
 */
using System.ComponentModel;
using System.Globalization;

namespace System.Lua.Converters
{
	internal class PosixDateTimeConverter : LuaTypeConverter<DateTimeConverter>
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

		#region ILuaTypeConverter Members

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
			if (targetType == typeof(string) && value is DateTime)
			{
				// Floor drops fractions toward negative infinity: 90.7 seconds after the epoch
				// gives "90", and half a second before it gives "-1".
				return Math.Floor(((DateTime)value - Epoch).TotalSeconds).ToString(CultureInfo.InvariantCulture);
			}

			return base.ConvertTo(value, targetType);
		}

		public override bool CanConvertFrom(Type sourceType)
		{
			if (sourceType == typeof(double))
			{
				return true;
			}

			return base.CanConvertFrom(sourceType);
		}

		public override object ConvertFrom(object value)
		{
			if (value is double)
			{
				// Fractional seconds are kept on the way back, so 90.7 yields a time 90.7 seconds
				// past the epoch.
				return Epoch.AddSeconds((double)value);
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
