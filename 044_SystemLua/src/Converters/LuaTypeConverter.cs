/*
 * Adapts a framework TypeConverter to the Lua converter contract by forwarding every call.
 * Subclasses override single members to special-case strings, and the generic form builds its own
 * framework converter.
 */
using System.ComponentModel;

namespace System.Lua.Converters
{
	internal class LuaTypeConverter : ILuaTypeConverter
	{
		protected readonly TypeConverter typeConverter;

		public LuaTypeConverter(TypeConverter typeConverter)
		{
			if (typeConverter == null)
			{
				throw new ArgumentNullException("typeConverter");
			}

			this.typeConverter = typeConverter;
		}

		public string ConvertToString(object value)
		{
			// This routes through the virtual ConvertTo, so any subclass string handling applies;
			// a non-string result fails the cast.
			return (string)ConvertTo(value, typeof(string));
		}

		public object ConvertFromString(string value)
		{
			return this.ConvertFrom(value);
		}

		public virtual bool CanConvertFrom(Type type)
		{
			return this.typeConverter.CanConvertFrom(type);
		}

		public virtual bool CanConvertTo(Type targetType)
		{
			return this.typeConverter.CanConvertTo(targetType);
		}

		public virtual object ConvertFrom(object value)
		{
			return this.typeConverter.ConvertFrom(value);
		}

		public virtual object ConvertTo(object value, Type targetType)
		{
			return this.typeConverter.ConvertTo(value, targetType);
		}

		public virtual bool ReturnsLiteral
		{
			get
			{
				// The default is false, so the writer quotes this converter's output as a string
				// literal.
				return false;
			}
		}
	}

	internal class LuaTypeConverter<TTypeConverter> : LuaTypeConverter
		where TTypeConverter : TypeConverter, new()
	{
		protected LuaTypeConverter()
			: base(Activator.CreateInstance<TTypeConverter>())
		{
		}

		protected TTypeConverter Converter
		{
			get
			{
				// The generic constructor stored a TTypeConverter, so this cast always succeeds.
				return (TTypeConverter)this.typeConverter;
			}
		}
	}
}
