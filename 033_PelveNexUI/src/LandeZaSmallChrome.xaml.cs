/*
 * A user control that fills its PART_Chrome_Bkg rectangle with one of four brushes, chosen from
 * its enabled, pressed and mouse-over state. The first instance constructed looks the brushes up
 * from resources and keeps them in static fields, and every later instance shares them. Changes to
 * RenderPressed, RenderMouseOver or IsEnabled all lead to OnRenderConditionChanged, which picks
 * the brush. Disabled wins over pressed, pressed wins over mouse-over, and the plain background is
 * used otherwise.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace PelveNex.UI
{
  public partial class LANDEZASmallChrome : UserControl
  {
    /// <summary>
    /// These stay null until the first constructor fills them, and all instances share them
    /// afterwards.
    /// </summary>
    static Brush ChromeBackgroundBrush = null;
    static Brush ChromeBackgroundDisabledBrush = null;
    static Brush ChromeBackgroundOverBrush = null;
    static Brush ChromeBackgroundPressedBrush = null;

    public LANDEZASmallChrome()
    {
      // This runs first, so the XAML resources are loaded before FindResource reads them and
      // PART_Chrome_Bkg exists.
      this.InitializeComponent();
      if (ChromeBackgroundBrush == null)
      {
        ChromeBackgroundBrush = (Brush)this.FindResource("ChromeBackground");
      }
      if (ChromeBackgroundOverBrush == null)
      {
        ChromeBackgroundOverBrush = (Brush)this.FindResource("ChromeBackgroundOver");
      }
      if (ChromeBackgroundPressedBrush == null)
      {
        ChromeBackgroundPressedBrush = (Brush)this.FindResource("ChromeBackgroundPressed");
      }
      if (ChromeBackgroundDisabledBrush == null)
      {
          ChromeBackgroundDisabledBrush = (Brush)this.FindResource("ChromeBackgroundDisabled");
      }
      // IsEnabled is not one of this control's registered properties, so enabling or disabling
      // must trigger the brush choice here.
      this.IsEnabledChanged += LANDEZASmallChrome_IsEnabledChanged;
    }


    public bool RenderMouseOver
    {
      get
      {
        return (bool)GetValue(RenderMouseOverProperty);
      }

      set
      {
        SetValue(RenderMouseOverProperty, value);
      }
    }

    public bool RenderPressed
    {
      get
      {
        return (bool)GetValue(RenderPressedProperty);
      }

      set
      {
        SetValue(RenderPressedProperty, value);
      }
    }


    public static readonly DependencyProperty RenderMouseOverProperty =
        DependencyProperty.Register("RenderMouseOver",
                                        typeof(bool),
                                        typeof(LANDEZASmallChrome),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender,
                                           new PropertyChangedCallback(OnRenderConditionChanged)));

    public static readonly DependencyProperty RenderPressedProperty =
        DependencyProperty.Register("RenderPressed",
                                        typeof(bool),
                                        typeof(LANDEZASmallChrome),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender,
                                           new PropertyChangedCallback(OnRenderConditionChanged)));

    protected static void OnRenderConditionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // A state change that arrives before the first constructor has loaded the brushes is
      // skipped.
      if (ChromeBackgroundBrush == null)
      {
        return;
      }
      LANDEZASmallChrome owner = d as LANDEZASmallChrome;
      // If the control is disabled and pressed, the disabled brush is still used.
      if(!owner.IsEnabled)
      {
        owner.PART_Chrome_Bkg.Fill = ChromeBackgroundDisabledBrush;
        return;
      }
      // If both RenderPressed and RenderMouseOver are true, the pressed brush is used.
      if (owner.RenderPressed)
      {
        owner.PART_Chrome_Bkg.Fill = ChromeBackgroundPressedBrush;
        return;
      }
      else if (owner.RenderMouseOver)
      {
        owner.PART_Chrome_Bkg.Fill = ChromeBackgroundOverBrush;
        return;
      }
      owner.PART_Chrome_Bkg.Fill = ChromeBackgroundBrush;
    }

    void LANDEZASmallChrome_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // The event args are passed through, but the callback ignores them and reads the current
      // state.
      OnRenderConditionChanged(this, e);
    }
  }
}
