/*
 * Negates a bool for bindings, and ConvertBack negates it again through Convert. A null or
 * non-bool value makes the cast throw.
 */
namespace PelveNex.UI.UI.Converters
{
	using System;
	using System.Windows.Data;

	[ValueConversion(typeof(bool), typeof(bool))]
	public class InvertedBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return !(bool)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Convert(value, targetType, parameter, culture);
		}
	}
}
