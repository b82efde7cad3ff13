namespace Solvanex.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    public class TextBoxWatermarkBehavior
    {
        #region Fields

        /// <summary>
        /// The property is typed string, but GetWatermark casts the value to bool, so reading it
        /// through that getter throws an InvalidCastException.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
            "Watermark", typeof(string), typeof(TextBoxWatermarkBehavior), new PropertyMetadata(string.Empty));
        #endregion

        #region Other Methods

        public static bool GetWatermark(DependencyObject element)
        {
            return (bool)element.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject element, string value)
        {
            element.SetValue(WatermarkProperty, value);
        }
        #endregion
    }
}
