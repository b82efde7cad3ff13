using PelveNex.UI;
using System.Windows;

namespace Solvanex.Correction.Common.View.Controls
{
    /// <summary>
    /// A palette slider with its label: the header (with a minimum width so the sliders of a palette
    /// line up), a caption that states the range, and the reset/edit button stack shown in preset
    /// edition. The slider itself, its default value and its reset are LandeZaSlider's.
    /// </summary>
    public class LabeledSlider : LandeZaSlider
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(LabeledSlider), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty HeaderMinWidthProperty = DependencyProperty.Register("HeaderMinWidth", typeof(double), typeof(LabeledSlider), new FrameworkPropertyMetadata(0d));

        public static readonly DependencyProperty SliderCaptionProperty = DependencyProperty.Register("SliderCaption", typeof(string), typeof(LabeledSlider), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsButtonStackVisibleProperty = DependencyProperty.Register("IsButtonStackVisible", typeof(bool), typeof(LabeledSlider), new FrameworkPropertyMetadata(false));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public double HeaderMinWidth
        {
            get { return (double)GetValue(HeaderMinWidthProperty); }
            set { SetValue(HeaderMinWidthProperty, value); }
        }

        public string SliderCaption
        {
            get { return (string)GetValue(SliderCaptionProperty); }
            set { SetValue(SliderCaptionProperty, value); }
        }

        public bool IsButtonStackVisible
        {
            get { return (bool)GetValue(IsButtonStackVisibleProperty); }
            set { SetValue(IsButtonStackVisibleProperty, value); }
        }
    }
}
