/*
 * Turns a bool into the bare Lua keyword text "true" or "false", and ReturnsLiteral lets the
 * writer emit it unquoted.
 */
using System.ComponentModel;

namespace System.Lua.Converters
{
	internal class BooleanConverter : LuaTypeConverter<System.ComponentModel.BooleanConverter>
	{
		private const string True = "true";

		private const string False = "false";

		#region ILuaTypeConverter implementation

		public override object ConvertTo(object value, Type targetType)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			// The check is on the exact type, so null or any non-bool value throws before
			// conversion; other target types go to the framework BooleanConverter.
			if (value.GetType() != typeof(bool))
			{
				throw new ArgumentException("Value type mismatch", "value");
			}

			if (targetType == typeof(string))
			{
				return ((bool)value) ? True : False;
			}

			return base.ConvertTo(value, targetType);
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
