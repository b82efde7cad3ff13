using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Solvanex.UI.Converters;
using Solvanex.UI.Helpers;
using PelveNex.Helpers;

namespace Solvanex.UI.Behaviors
{
    /// <summary>
    ///     Represent attached behavior add actions for the slider
    /// </summary>
    public static class DopSliderBehavior
    {
        #region DopSliderHolder

        /// <summary>
        /// Keeps the per-slider state that the static attached properties cannot hold: template
        /// parts, the owning window and a re-entrancy flag.
        /// </summary>
        private class DopSliderHolder
        {
            private readonly Slider slider;

            private Track track;
            private Thumb thumb;

            private Window window;

            /// <summary>
            /// True while UpdateValue writes ValueProperty itself, so OnValueChanged does not feed
            /// the converted value back into slider.Value.
            /// </summary>
            private bool isInternalUpdate;

            public DopSliderHolder(Slider slider)
            {
                if (slider == null)
                    throw new ArgumentNullException("slider");


                this.slider = slider;
                TryRegisterEvents();
            }

            /// <summary>
            /// Runs when the attached Value changes from outside. The converted-back value is
            /// clamped to the slider range, and NaN or infinity leaves slider.Value as it was.
            /// </summary>
            public void ValueChanged(double newValue)
            {
                // Nothing is pushed before a DataContext exists, and nothing while this holder is
                // writing Value itself.
                if (!isInternalUpdate && slider.DataContext != null)
                {
                    ISliderValueConverter converter = (ISliderValueConverter)slider.GetValue(ConverterProperty);
                    double value = converter == null ? newValue : (double)converter.ConvertBack(newValue, typeof(double), null, null);

                    // Clamping comes after ConvertBack because the converter may map outside
                    // Minimum..Maximum.
                    value = MathHelper.Clamp(value, slider.Minimum, slider.Maximum);

                    if (!double.IsNaN(value) && !double.IsInfinity(value))
                    {
                        slider.Value = value;
                    }
                }
            }

            #region Events

            /// <summary>
            /// Template parts only exist after load, so hooking up waits for Loaded when the slider
            /// is not loaded yet.
            /// </summary>
            private void TryRegisterEvents()
            {
                if (slider.IsLoaded)
                {
                    RegisterEvents();
                    return;
                }

                slider.Loaded += OnLoaded;
            }

            /// <summary>
            /// FetchComponents must run first, since the double-click handler is attached to the
            /// thumb it finds.
            /// </summary>
            private void RegisterEvents()
            {
                FetchComponents();

                thumb.MouseDoubleClick += OnThumbDoubleClick;
                slider.IsVisibleChanged += OnSliderVisibilityChanged;
                RegisterSliderEventsWithWindow();
            }

            /// <summary>
            /// Value syncing is hooked only once a parent Window is found. A slider that is not yet
            /// in a window's tree gets another try on each visibility change.
            /// </summary>
            private void RegisterSliderEventsWithWindow()
            {
                if (window == null)
                {
                    window = UIHelper.FindParent<Window>(slider);

                    if (window != null)
                    {
                        window.Closed += OnSliderParentWindowClosed;
                        slider.ValueChanged += OnSliderValueChanged;
                    }
                }
            }
            #endregion
            #region Event Handlers
            private void FetchComponents()
            {
                // Applies the template now so PART_Track can be found even if layout has not run
                // yet.
                slider.ApplyTemplate();

                track = (Track)slider.Template.FindName("PART_Track", slider);
                // A slider template without a Track named PART_Track cannot host this behaviour,
                // so this fails fast.
                if (track == null)
                    throw new InvalidOperationException("Could not find Track element named 'PART_Track'");

                thumb = track.Thumb;
            }

            private void OnLoaded(object sender, RoutedEventArgs e)
            {
                slider.Loaded -= OnLoaded;
                RegisterEvents();
            }

            private void OnSliderVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                RegisterSliderEventsWithWindow();
            }

            /// <summary>
            /// Double-clicking the thumb resets to DefaultValue. A null DefaultValue means no
            /// reset.
            /// </summary>
            private void OnThumbDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                double? defaultValue = (double?)slider.GetValue(DefaultValueProperty);
                if (defaultValue.HasValue)
                {
                    
                    ISliderValueConverter converter = (ISliderValueConverter)slider.GetValue(ConverterProperty);
                    // With no converter the default is a raw slider value. With a converter it
                    // goes through the attached Value, so ConvertBack maps it into slider units.
                    if (converter == null)
                    {
                        slider.Value = defaultValue.Value;
                    }
                    else
                    {
                        slider.SetValue(ValueProperty, defaultValue.Value);
                    }
                }
            }

            /// <summary>
            /// Pushes the slider position out through the converter, then refreshes step sizes
            /// whose bindings may depend on the new value.
            /// </summary>
            private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
            {
                UpdateValue();
                UpdateSmallAndLargeChangeBindings();
            }

            /// <summary>
            /// Unhooks the events so the closed window's sliders no longer react, and removes the
            /// holder from SlidersDictionary.
            /// </summary>
            private void OnSliderParentWindowClosed(object sender, EventArgs e)
            {
                window.Closed -= OnSliderParentWindowClosed;
                slider.IsVisibleChanged -= OnSliderVisibilityChanged;

                slider.ValueChanged -= OnSliderValueChanged;
                SlidersDictionary.Remove(slider);
            }

            #endregion
            private void UpdateValue()
            {
                // Skipped when Minimum and Maximum are within 0.0001 of each other, since a
                // degenerate range has no meaningful position to convert.
                if (!isInternalUpdate && slider.DataContext != null && MathHelper.IsDifferentThan(slider.Minimum, slider.Maximum, 0.0001))
                {
                    ISliderValueConverter converter = (ISliderValueConverter)slider.GetValue(ConverterProperty);
                    // Guards the next SetValue, which would otherwise call ValueChanged and write
                    // back into slider.Value.
                    isInternalUpdate = true;

                    double value = converter == null ? slider.Value : (double)converter.Convert(slider.Value, typeof(double), null, null);
                    
                    slider.SetValue(ValueProperty, value);
                    isInternalUpdate = false;
                }
            }

            private void UpdateSmallAndLargeChangeBindings()
            {
                BindingExpression be = slider.GetBindingExpression(RangeBase.SmallChangeProperty);
                if (be != null)
                {
                    be.UpdateTarget();
                }

                be = slider.GetBindingExpression(RangeBase.LargeChangeProperty);
                if (be != null)
                {
                    be.UpdateTarget();
                }
            }
        }

        #endregion
        
        /// <summary>
        /// One holder per slider, created the first time Converter or DefaultValue is set. Sliders
        /// are removed from it when their parent window closes.
        /// </summary>
        private static readonly Dictionary<Slider, DopSliderHolder> SlidersDictionary = new Dictionary<Slider, DopSliderHolder>();

        /// <summary>
        ///     TextBox width dependency property.
        /// </summary>
        public static readonly DependencyProperty TextBoxWidthProperty =
            DependencyProperty.RegisterAttached("TextBoxWidth", typeof(double), typeof(DopSliderBehavior), new PropertyMetadata(58d));

        /// <summary>
        ///     Gets the TextBoxWidth property.  This dependency property
        ///     indicates the width of the slider textbox.
        /// </summary>
        public static double GetTextBoxWidth(Control control)
        {
            return (double)control.GetValue(TextBoxWidthProperty);
        }

        /// <summary>
        ///     Sets the TextBoxWidth property.  This dependency property
        ///     indicates the width of the slider textbox.
        /// </summary>
        public static void SetTextBoxWidth(Control control, double value)
        {
            control.SetValue(TextBoxWidthProperty, value);
        }

        /// <summary>
        ///     IncreaseIcon dependency property.
        /// </summary>
        public static readonly DependencyProperty IncreaseIconProperty =
            DependencyProperty.RegisterAttached("IncreaseIcon", typeof(ImageSource), typeof(DopSliderBehavior), new PropertyMetadata(null));

        /// <summary>
        ///     Gets the IncreaseIcon property.  This dependency property
        ///     indicates the increase icon.
        /// </summary>
        public static ImageSource GetIncreaseIcon(Control control)
        {
            return (ImageSource)control.GetValue(IncreaseIconProperty);
        }

        /// <summary>
        ///     Sets the IncreaseIcon property.  This dependency property
        ///     indicates the increase icon.
        /// </summary>
        public static void SetIncreaseIcon(Control control, ImageSource value)
        {
            control.SetValue(IncreaseIconProperty, value);
        }

        /// <summary>
        ///     DecreaseIcon dependency property.
        /// </summary>
        public static readonly DependencyProperty DecreaseIconProperty =
            DependencyProperty.RegisterAttached("DecreaseIcon", typeof(ImageSource), typeof(DopSliderBehavior), new PropertyMetadata(null));

        /// <summary>
        ///     Gets the DecreaseIcon property.  This dependency property
        ///     indicates the decrease icon.
        /// </summary>
        public static ImageSource GetDecreaseIcon(Control control)
        {
            return (ImageSource)control.GetValue(DecreaseIconProperty);
        }

        /// <summary>
        ///     Sets the DecreaseIcon property.  This dependency property
        ///     indicates the decrease icon.
        /// </summary>
        public static void SetDecreaseIcon(Control control, ImageSource value)
        {
            control.SetValue(DecreaseIconProperty, value);
        }

        /// <summary>
        ///     Value dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(double), typeof(DopSliderBehavior), new UIPropertyMetadata(0d, OnValueChanged));

        /// <summary>
        ///     Is called when Value has changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Slider slider)
            {
                if (SlidersDictionary.TryGetValue(slider, out var holder))
                {
                    holder.ValueChanged((double)e.NewValue);
                }
            }
        }

        /// <summary>
        ///     Gets the Value property.  This dependency property
        ///     indicates the Value.
        /// </summary>
        public static double GetValue(Control control)
        {
            return (double)control.GetValue(ValueProperty);
        }

        /// <summary>
        ///     Sets the Value property.  This dependency property
        ///     indicates the Value.
        /// </summary>
        public static void SetValue(Control control, double value)
        {
            control.SetValue(ValueProperty, value);
        }


        /// <summary>
        ///     Converter dependency property.
        /// </summary>
        public static readonly DependencyProperty ConverterProperty =
            DependencyProperty.RegisterAttached("Converter", typeof(ISliderValueConverter), typeof(DopSliderBehavior), new UIPropertyMetadata(null, OnConverterChanged));

        /// <summary>
        ///     Is called when Converter has changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnConverterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RegisterSliderIfNeeded(d as Slider);
        }

        /// <summary>
        ///     Gets the Converter property.  This dependency property
        ///     indicates the converter that need to be applied to the slider value.
        /// </summary>
        public static ISliderValueConverter GetConverter(Control control)
        {
            return (ISliderValueConverter)control.GetValue(ConverterProperty);
        }

        /// <summary>
        ///     Sets the Converter property.  This dependency property
        ///     indicates the converter that need to be applied to the slider value.
        /// </summary>
        public static void SetConverter(Control control, ISliderValueConverter value)
        {
            control.SetValue(ConverterProperty, value);
        }


        /// <summary>
        ///     DefaultValue dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.RegisterAttached("DefaultValue", typeof(double?), typeof(DopSliderBehavior), new UIPropertyMetadata(null, OnDefaultValueChanged));

        /// <summary>
        ///     Is called when DefaultValue has changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RegisterSliderIfNeeded(d as Slider);
        }

        /// <summary>
        ///     Gets the DefaultValue property.  This dependency property
        ///     indicates the value that the slider can take when no value is specified.
        /// </summary>
        public static double? GetDefaultValue(Control control)
        {
            return (double?)control.GetValue(DefaultValueProperty);
        }

        /// <summary>
        ///     Sets the DefaultValue property.  This dependency property
        ///     indicates the value that the slider can take when no value is specified.
        /// </summary>
        public static void SetDefaultValue(Control control, double? value)
        {
            control.SetValue(DefaultValueProperty, value);
        }

        /// <summary>
        /// Setting both Converter and DefaultValue calls this twice, and the key check keeps it to
        /// a single holder.
        /// </summary>
        private static void RegisterSliderIfNeeded(Slider slider)
        {
            if (slider != null && !SlidersDictionary.ContainsKey(slider))
            {
                SlidersDictionary.Add(slider, new DopSliderHolder(slider));
            }
        }
    }
}
