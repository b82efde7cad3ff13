using System.Windows.Data;

namespace Solvanex.UI.Converters
{
    /// <summary>
    /// Converter of DopSliderBehavior.Converter: Convert maps the slider's own position to the
    /// bound value, ConvertBack maps the bound value back to a slider position; Minimum and
    /// Maximum bound the value's range.
    /// </summary>
    public interface ISliderValueConverter : IValueConverter
    {
        double Minimum { get; set; }

        double Maximum { get; set; }
    }
}
