/*
 * Makes a left press on a Slider's track set the slider's Value to the pressed point, switched on
 * through the IsEnabled attached property. The change callback creates one private holder per
 * slider, stores it in a weak table, and passes it the new flag. The holder waits for the slider
 * to load, then looks up the template's PART_Track and, while enabled, subscribes to the slider's
 * preview left-button-down event. The handler converts the mouse position on the track to a value,
 * assigns it, marks the press handled and focuses the slider.
 */
namespace Solvanex.UI.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// This attached behavior makes the Slider move to the position on the track that was clicked. This returns the behavior to the Windows default.
    /// Inspired on http://stackoverflow.com/questions/2030341/make-sliders-default-behaviour-on-clicking-on-the-slide-bar-track-change-to-cl
    /// </summary>
    public static class SliderMoveToPointBehavior
    {
        #region Fields

        /// <summary>
        /// Holders are keyed weakly by slider, so a holder lives only as long as its slider.
        /// </summary>
        private static readonly ConditionalWeakTable<Slider, SliderHolder> SliderHolderDictionary = new ConditionalWeakTable<Slider, SliderHolder>();

        /// <summary>
        /// Defaults to false, and the callback only runs on a real change, so setting false on a
        /// slider that never had it true creates no holder.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(SliderMoveToPointBehavior), new UIPropertyMetadata(false, OnIsEnableChanged));

        #endregion

        #region Other Methods

        /// <summary>
        /// Gets if the property is enabled.
        /// </summary>
        public static bool GetIsEnabled(Control control)
        {
            return (bool)control.GetValue(IsEnabledProperty);
        }

        /// <summary>
        /// Sets if the property is enabled.
        /// </summary>
        public static void SetIsEnabled(Control control, bool value)
        {
            control.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Controls other than Slider accept the value but get no behavior.
            Slider slider = d as Slider;

            if (slider != null)
            {
                SliderHolder sliderHolder;

                // The holder is made on the first change only and reused afterwards, so each
                // slider has exactly one holder and its handler is bound to that one instance.
                if (!SliderHolderDictionary.TryGetValue(slider, out sliderHolder))
                {
                    sliderHolder = new SliderHolder(slider);
                    SliderHolderDictionary.Add(slider, sliderHolder);
                }

                sliderHolder.IsEnabled = (bool)e.NewValue;
            }
        }
        #endregion

        private class SliderHolder
        {
            #region Fields

            private readonly Slider slider;

            private Track track;
            private bool isEnabled;

            #endregion

            #region Other Methods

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
                get { return this.isEnabled; }

                set
                {
                    if (value != this.isEnabled)
                    {
                        this.isEnabled = value;

                        // Removing the handler first means re-enabling never stacks a second
                        // subscription, and turning the flag off detaches it, because
                        // RegisterEvents adds it back only when IsEnabled is true.
                        this.slider.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;

                        if (this.slider.IsLoaded)
                        {
                            RegisterEvents();
                        }
                        else
                        {
                            this.slider.Loaded += this.OnLoaded;
                        }
                    }
                }
            }

            private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Presses on the thumb, presses outside the track, and presses before the track
                // has been found all fall through, so thumb dragging keeps its normal handling.
                if (this.track != null && this.track.Thumb != null && !this.track.Thumb.IsMouseOver && this.track.IsMouseOver)
                {
                    Point point = e.MouseDevice.GetPosition(this.track);
                    double moveToValue = this.track.ValueFromPoint(point);

                    // A non-finite result leaves both Value and the event untouched.
                    if (!double.IsInfinity(moveToValue) && !double.IsNaN(moveToValue))
                    {
                        this.slider.Value = moveToValue;
                        // Marking the preview press handled keeps the slider's own track handling
                        // from also acting on this press.
                        e.Handled = true;
                        this.slider.Focus();
                    }
                }
            }

            private void SetInternalElements()
            {
                // search for the internal Track
                this.slider.ApplyTemplate();
                // ApplyTemplate makes the template parts exist before the lookup; a template
                // without PART_Track makes registration throw.
                this.track = (Track)this.slider.Template.FindName("PART_Track", this.slider);
                if (this.track == null)
                {
                    throw new InvalidOperationException("Could not find track element named 'PART_Track'");
                }
            }

            private void OnLoaded(object sender, RoutedEventArgs e)
            {
                // The Loaded handler is detached so that a later reload of the slider does not
                // subscribe the mouse handler a second time.
                this.slider.Loaded -= this.OnLoaded;
                RegisterEvents();
            }

            private void RegisterEvents()
            {
                // Runs either straight from the IsEnabled setter on a loaded slider or from
                // OnLoaded; the track is looked up each time, and the handler is attached only if
                // the flag is on at that moment.
                this.SetInternalElements();

                if (this.IsEnabled)
                {
                    this.slider.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
                }
            }

            #endregion
        }
    }
}
