/*
 * The contract every Lua converter meets: string and typed conversion in both directions, plus
 * whether the output is written unquoted.
 */
namespace System.Lua.Converters
{
	internal interface ILuaTypeConverter
	{
		bool ReturnsLiteral { get; }

		string ConvertToString(object value);

		object ConvertFromString(string value);

		bool CanConvertTo(Type targetType);

		object ConvertTo(object value, Type targetType);

		bool CanConvertFrom(Type type);

		object ConvertFrom(object value);
	}
}
