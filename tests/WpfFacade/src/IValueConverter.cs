// Test-only facade of WPF's IValueConverter (see PresentationFramework.csproj): a type name for
// Mono (071's slider converters, which palette view models keep in a property, implement it).
namespace System.Windows.Data
{
    using System.Globalization;

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
