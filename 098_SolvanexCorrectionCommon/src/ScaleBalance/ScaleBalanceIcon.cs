using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Common.ScaleBalance
{
    /// <summary>
    /// The icon a palette shows while its correction is not rendered at the current zoom (scale
    /// restriction); its tooltip is the palette's restriction hint.
    /// </summary>
    public class ScaleBalanceIcon : Control
    {
        public static readonly DependencyProperty PaletteViewModelProperty = DependencyProperty.Register("PaletteViewModel", typeof(object), typeof(ScaleBalanceIcon), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ScaleRestrictionHintProperty = DependencyProperty.Register("ScaleRestrictionHint", typeof(string), typeof(ScaleBalanceIcon), new FrameworkPropertyMetadata(string.Empty, OnScaleRestrictionHintChanged));

        public static readonly DependencyProperty IsScaleBalancerProperty = DependencyProperty.Register("IsScaleBalancer", typeof(bool), typeof(ScaleBalanceIcon), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The palette's view model (its DataContext).
        /// </summary>
        public object PaletteViewModel
        {
            get { return GetValue(PaletteViewModelProperty); }
            set { SetValue(PaletteViewModelProperty, value); }
        }

        public string ScaleRestrictionHint
        {
            get { return (string)GetValue(ScaleRestrictionHintProperty); }
            set { SetValue(ScaleRestrictionHintProperty, value); }
        }

        public bool IsScaleBalancer
        {
            get { return (bool)GetValue(IsScaleBalancerProperty); }
            set { SetValue(IsScaleBalancerProperty, value); }
        }

        private static void OnScaleRestrictionHintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // An empty hint shows no tooltip.
            var hint = (string)e.NewValue;
            ((ScaleBalanceIcon)d).ToolTip = string.IsNullOrEmpty(hint) ? null : hint;
        }
    }
}
