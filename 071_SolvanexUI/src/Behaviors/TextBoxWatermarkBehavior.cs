/*
 * Declares a Watermark attached string property that defaults to an empty string, with static
 * accessors; it has no change callback, so setting it only stores text for a style or template to
 * read.
 */
namespace Solvanex.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    public class TextBoxWatermarkBehavior
    {
        #region Fields

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
            "Watermark", typeof(string), typeof(TextBoxWatermarkBehavior), new PropertyMetadata(string.Empty));
        #endregion

        #region Other Methods

        public static string GetWatermark(DependencyObject element)
        {
            return (string)element.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject element, string value)
        {
            element.SetValue(WatermarkProperty, value);
        }
        #endregion
    }
}
