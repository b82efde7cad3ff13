using System.Windows;
using System.Windows.Controls;

namespace PelveNex.UI
{
    /// <summary>
    /// Extension of Expander with a border corner radius and a preset edition status
    /// </summary>
    public class LandeZaExpander : Expander
    {
        /// <summary>
        /// get or set BorderCornerRadius the border corner radius of the control
        /// </summary>
        public CornerRadius BorderCornerRadius
        {
            // The getter casts straight from the dependency property, so the value is never null
            // and defaults to a uniform radius of 5.
            get { return (CornerRadius)GetValue(BorderCornerRadiusProperty); }
            set { SetValue(BorderCornerRadiusProperty, value); }
        }


        /// <summary>
        /// Get or set the edition mode status
        /// </summary>
        public bool IsPresetEditing
        {
            // False by default; nothing in this class reads the flag, so templates or styles that
            // bind to it decide what it changes.
            get { return (bool)GetValue(IsPresetEditingProperty); }
            set { SetValue(IsPresetEditingProperty, value); }
        }

        /// <summary>
        /// BorderCornerRadius border corner radius dependency property registration
        /// </summary>
        public static readonly DependencyProperty BorderCornerRadiusProperty =
            DependencyProperty.Register("BorderCornerRadius", typeof(CornerRadius), typeof(LandeZaExpander), new FrameworkPropertyMetadata(new CornerRadius(5)));

        /// <summary>
        /// IsPresetEditing dependency property registration
        /// </summary>
        public static readonly DependencyProperty IsPresetEditingProperty =
            DependencyProperty.Register("IsPresetEditing", typeof(bool), typeof(LandeZaExpander), new FrameworkPropertyMetadata(false));
    }
}
