/*
 * Lets the mouse wheel move a slider by LargeChange per notch while the slider or its thumb has
 * keyboard focus. Setting the IsEnabled attached property on a Slider creates a holder stored in a
 * static dictionary. The holder hooks the slider's Unloaded event at once and, when enabled and
 * loaded, hooks MouseWheel, MouseEnter and MouseLeave. Entering makes the slider focusable, and
 * leaving makes it unfocusable and clears any focus held inside it. On unload the holder unhooks
 * everything, removes its dictionary entry and waits for Loaded to register again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Solvanex.UI.Behaviors
{
    public static class SliderMouseWheelBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(SliderMouseWheelBehavior), new UIPropertyMetadata(false, OnIsEnabledChanged));

        /// <summary>
        /// Entries are strong references, removed when the slider unloads and added back when it
        /// loads.
        /// </summary>
        private static readonly Dictionary<Slider, SliderHolder> SliderHolderDictionary = new Dictionary<Slider, SliderHolder>();

        public static bool GetIsEnabled(Control control)
        {
            return (bool)control.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(Control control, bool value)
        {
            control.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            var slider = d as Slider;
            if (slider != null)
            {
                SliderHolder sliderHolder;

                if (!SliderHolderDictionary.TryGetValue(slider, out sliderHolder))
                {
                    sliderHolder = new SliderHolder(slider);
                    SliderHolderDictionary[slider] = sliderHolder;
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
                slider.Unloaded += OnUnloaded;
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
                        // UnregisterEvents removes the handlers unconditionally and RegisterEvents
                        // adds them only when enabled, so this order lets disabling just unhook.
                        isEnabled = value;
                        UnregisterEvents();
                        if (slider.IsLoaded)
                        {
                            RegisterEvents();
                        }
                        else
                        {
                            slider.Loaded += OnLoaded;
                        }
                    }
                }
            }

            private void OnMouseWheel(object sender, MouseWheelEventArgs e)
            {
                // track is set by RegisterEvents before this handler is hooked.
                if (slider.IsKeyboardFocused || track.Thumb.IsKeyboardFocused)
                {
                    // One notch is 120: a delta of 60 moves half a large step and 240 moves two.
                    var delta = e.Delta / 120.0;
                    var change = slider.LargeChange * delta;
                    // The new value is clamped to the range: with Value 9, Maximum 10, LargeChange
                    // 5 and one notch up, 9 + 5 = 14 exceeds 10, so Value becomes 10.
                    if (slider.Value + change < slider.Minimum)
                    {
                        slider.Value = slider.Minimum;
                    }
                    else if (slider.Value + change > slider.Maximum)
                    {
                        slider.Value = slider.Maximum;
                    }
                    else
                    {
                        slider.Value += change;
                    }
                    // Handling keeps the wheel event from reaching handlers further up the tree.
                    e.Handled = true;
                }
            }

            private void OnMouseLeave(object sender, MouseEventArgs e)
            {
                // A slider the pointer has left can no longer take focus until MouseEnter makes it
                // focusable again.
                slider.Focusable = false;
                // Focus held by the slider is cleared when the mouse leaves, so the wheel stops
                // moving a slider that is not under the pointer.
                if (slider.IsKeyboardFocusWithin)
                {
                    Keyboard.Focus(null);
                }
            }

            private void OnMouseEnter(object sender, MouseEventArgs e)
            {
                slider.Focusable = true;
            }

            private void SetInternalElements()
            {
                slider.ApplyTemplate();
                track = (Track)slider.Template.FindName("PART_Track", slider);
                if (track == null)
                {
                    throw new InvalidOperationException("Could not find track element named 'PART_Track'");
                }
            }

            private void OnLoaded(object sender, RoutedEventArgs e)
            {
                slider.Loaded -= OnLoaded;
                SliderHolder current;
                // While the slider was unloaded its entry was removed, so a change of IsEnabled
                // may have created another holder for it; in that case this holder stops listening
                // to Unloaded and leaves the slider to the newer one.
                if (SliderHolderDictionary.TryGetValue(slider, out current) && current != this)
                {
                    slider.Unloaded -= OnUnloaded;
                    return;
                }
                // Otherwise the holder puts itself back in the dictionary before hooking its
                // events again.
                SliderHolderDictionary[slider] = this;
                RegisterEvents();
            }

            private void OnUnloaded(object sender, RoutedEventArgs e)
            {
                UnregisterEvents();
                // Removing the entry lets the dictionary drop the slider while it is unloaded; the
                // holder stays reachable through the slider's Loaded handler.
                SliderHolderDictionary.Remove(slider);
                // Removing before adding keeps a single Loaded subscription across repeated
                // unloads.
                slider.Loaded -= OnLoaded;
                slider.Loaded += OnLoaded;
            }

            private void RegisterEvents()
            {
                SetInternalElements();
                if (IsEnabled)
                {
                    slider.MouseWheel += OnMouseWheel;
                    slider.MouseLeave += OnMouseLeave;
                    slider.MouseEnter += OnMouseEnter;
                }
            }

            private void UnregisterEvents()
            {
                slider.MouseWheel -= OnMouseWheel;
                slider.MouseLeave -= OnMouseLeave;
                slider.MouseEnter -= OnMouseEnter;
            }
        }
    }
}
