using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelveNex.UI
{
    #region RadioButton class, to be subclassed in concrete applications
    /// <summary>
    /// Custom RadioButton supporting current design rules, the radio counterpart of
    /// <see cref="LandeZaCheckButton"/>; its look comes from the style applied to it (e.g. an icon
    /// radio button style showing <see cref="IconSource"/>).
    /// </summary>
    public class LandeZaRadioButton : RadioButton
    {
        #region Fields

        /// <summary>
        /// The icon takes space beside the text, so a change starts a new layout.
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource",
                                        typeof(ImageSource),
                                        typeof(LandeZaRadioButton),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure|FrameworkPropertyMetadataOptions.AffectsArrange|FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region Public properties

        /// <summary>
        /// The icon shown by the button's style; null shows no icon.
        /// </summary>
        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        #endregion
    }
    #endregion
}
