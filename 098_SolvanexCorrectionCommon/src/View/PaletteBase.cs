using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Common.View
{
    /// <summary>
    /// A palette that provide a layout for the various correction palettes.
    /// </summary>
    public abstract class PaletteBase : UserControl
    {
        /// <summary>
        /// Set only by derived palettes to switch on the advanced part of the palette.
        /// </summary>
        public static readonly DependencyProperty ShowAdvancedPaletteProperty =
            DependencyProperty.Register("ShowAdvancedPalette", typeof (bool), typeof (PaletteBase));

        public bool ShowAdvancedPalette
        {
            protected set { SetValue(ShowAdvancedPaletteProperty, value);}
            get { return (bool) GetValue(ShowAdvancedPaletteProperty); }
        }

    }
}
