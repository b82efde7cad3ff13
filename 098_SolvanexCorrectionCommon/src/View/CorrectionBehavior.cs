using System.Windows;

namespace Solvanex.Correction.Common.View
{
    /// <summary>
    /// How the palette host treats a correction palette, attached to the palette: HasActiveValue
    /// says the correction has an Active value (the palette's on/off switch).
    /// </summary>
    public class CorrectionBehavior
    {
        public static readonly DependencyProperty CorrectionBehaviorProperty = DependencyProperty.RegisterAttached("CorrectionBehavior", typeof(CorrectionBehavior), typeof(CorrectionBehavior), new PropertyMetadata(null));

        public bool HasActiveValue { get; set; }

        public static CorrectionBehavior GetCorrectionBehavior(DependencyObject element)
        {
            return (CorrectionBehavior)element.GetValue(CorrectionBehaviorProperty);
        }

        public static void SetCorrectionBehavior(DependencyObject element, CorrectionBehavior value)
        {
            element.SetValue(CorrectionBehaviorProperty, value);
        }
    }
}
