/*
 * Contract that converts one value into another object, optionally guided by a parameter.
 */
namespace Solvanex.Analytics.Interfaces
{
    public interface IAnalyticsValueConverter
    {
        object Convert(object value, object parameter = null);
    }
}
