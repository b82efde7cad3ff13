/*
 * Lets a right-button press on a slider's track move the value by one large step toward the
 * pointer. Setting the IsEnabled attached property on a Slider creates a holder, kept in a weak
 * table, that hooks PreviewMouseRightButtonDown on the slider once it is loaded and looks up the
 * template's PART_Track. A press on the track but not on the thumb runs DecreaseLarge or
 * IncreaseLarge, depending on which side of the current value the pointer is. The press is then
 * marked handled and the slider is focused.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Solvanex.UI.Behaviors
{
    public class SliderLargeStepMoveBehavior
    {
        private static readonly ConditionalWeakTable<Slider, SliderHolder> SliderHolders = new ConditionalWeakTable<Slider, SliderHolder>();

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty
            .RegisterAttached("IsEnabled", typeof(bool), typeof(SliderLargeStepMoveBehavior), new UIPropertyMetadata(false, OnIsEnableChanged));

        public static bool GetIsEnabled(Control control)
        {
            return ((bool)control.GetValue(IsEnabledProperty));
        }

        public static void SetIsEnabled(Control control, bool value)
        {
            control.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = d as Slider;
            if (slider != null)
            {
                SliderHolder sliderHolder;

                if (!SliderHolders.TryGetValue(slider, out sliderHolder))
                {
                    sliderHolder = new SliderHolder(slider);
                    SliderHolders.Add(slider, sliderHolder);
                }
                sliderHolder.IsEnabled = (bool)e.NewValue;
            }
        }
        private class SliderHolder
        {
            private readonly Slider slider;

            private Track track;

            private bool isEnabled;

            public SliderHolder(Slider slider)
            {
                if (slider == null)
                {
                    throw new ArgumentNullException("slider");
                }
                this.slider = slider;
            }

            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }

                set
                {
                    if (value != isEnabled)
                    {
                        // Unhooking runs before the flag changes because UnregisterEvents only
                        // removes the handler while IsEnabled is true; with the new value set
                        // first, disabling would skip the removal.
                        this.UnregisterEvents();
                        isEnabled = value;
                        if (slider.IsLoaded)
                        {
                            this.RegisterEvents();
                        }
                        else
                        {
                            slider.Loaded += OnLoaded;
                        }
                    }
                }
            }

            private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
                if (this.track != null &&
                    this.track.Thumb != null &&
                    !this.track.Thumb.IsMouseOver && this.track.IsMouseOver)
                {
                    var mousePosition = e.MouseDevice.GetPosition(this.track);
                    // ValueFromPoint maps the point to a slider value; infinite or NaN results are
                    // ignored.
                    var value = this.track.ValueFromPoint(mousePosition);
                    if (!double.IsInfinity(value) && !double.IsNaN(value))
                    {
                        // With Value 50, a press that maps to 30 decreases by LargeChange and one
                        // that maps to 70 increases; a press mapping exactly to 50 also increases.
                        if (value < slider.Value)
                        {
                            Slider.DecreaseLarge.Execute(null, slider);
                        }
                        else
                        {
                            Slider.IncreaseLarge.Execute(null, slider);
                        }
                        // Handling stops the press from reaching later handlers, and focusing lets
                        // the slider take keyboard input afterwards.
                        e.Handled = true;
                        slider.Focus();
                    }
                }
            }

            private void SetInternalElements()
            {
                slider.ApplyTemplate();
                this.track = (Track)slider.Template.FindName("PART_Track", slider);
                if (this.track == null)
                {
                    throw new InvalidOperationException("Could not find the track element 'PART_Track'.");
                }
            }

            private void OnLoaded(object sender, RoutedEventArgs e)
            {
                slider.Loaded -= OnLoaded;
                this.RegisterEvents();
            }

            private void RegisterEvents()
            {
                // The track lookup runs even when disabled, so a template without PART_Track
                // throws on load either way.
                this.SetInternalElements();
                if (this.IsEnabled)
                {
                    slider.PreviewMouseRightButtonDown += this.OnPreviewMouseRightButtonDown;
                }
            }

            private void UnregisterEvents()
            {
                if (this.IsEnabled)
                {
                    slider.PreviewMouseRightButtonDown -= this.OnPreviewMouseRightButtonDown;
                }
            }
        }
    }
}
