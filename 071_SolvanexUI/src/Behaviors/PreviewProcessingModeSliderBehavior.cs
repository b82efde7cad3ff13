/*
 * Switches the preview to low quality while the pointer is dragged on a slider's track. Setting
 * the IsEnabled attached property on a Slider creates a holder, kept in a weak table, that hooks
 * left-button down, left-button up and lost capture on the slider's template track once the slider
 * is loaded. A press starts watching mouse moves. The first move away from the press point sets
 * the preview quality controller to LowQuality and stops watching, and release or loss of capture
 * after a press sets HighQuality again. The controller is looked up once, when the type is
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Extensibility;
using PelveNex.Extensions;

namespace Solvanex.UI.Behaviors
{
    public class PreviewProcessingModeSliderBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty
            .RegisterAttached("IsEnabled", typeof(bool), typeof(PreviewProcessingModeSliderBehavior), new UIPropertyMetadata(false, OnIsEnabledChanged));

        private static readonly IPreviewQualityController PreviewQualityController = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IPreviewQualityController>();

        /// <summary>
        /// Entries are held weakly, so a slider that used the property can still be collected
        /// once nothing else references it.
        /// </summary>
        private static readonly ConditionalWeakTable<Slider, SliderHolder> SliderHolderDictionary = new ConditionalWeakTable<Slider, SliderHolder>();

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
                    SliderHolderDictionary.Add(slider, sliderHolder);
                }
                sliderHolder.IsEnabled = (bool)e.NewValue;
            }
        }

        private class SliderHolder
        {
            private readonly Slider slider;

            private Track track;

            private bool isEnabled;

            private bool isMousePressed;

            private Point mousePosition;
            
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
                    return this.isEnabled;
                }

                set
                {
                    // The flag is set before the events are hooked again because RegisterEvents
                    // hooks only when enabled, so disabling just unhooks. An unloaded slider
                    // defers hooking to its Loaded event.
                    if (value != isEnabled)
                    {
                        this.isEnabled = value;
                        this.UnregisterEvents();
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

            private void OnLoaded(object sender, RoutedEventArgs e)
            {
                slider.Loaded -= OnLoaded;
                this.RegisterEvents();
            }
            
            private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                this.isMousePressed = true;
                // The position is taken relative to the sender, which is the track, and is
                // compared against in OnPreviewMouseMove.
                this.mousePosition = e.GetPosition(((IInputElement)sender));
                this.track.PreviewMouseMove += OnPreviewMouseMove;
            }
            
            private void OnPreviewMouseMove(object sender, MouseEventArgs e)
            {
                // A press whose pointer never moves beyond the 0.0001 tolerance, as
                // IsDifferentThan judges it, never switches to LowQuality.
                if (this.isMousePressed && this.mousePosition.IsDifferentThan(e.GetPosition(((IInputElement)sender)), 0.0001))
                {
                    // Unhooking after the switch sends LowQuality only once per press.
                    PreviewQualityController.Mode = QualityMode.LowQuality;
                    this.track.PreviewMouseMove -= OnPreviewMouseMove;
                }
            }

            private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                DisablePreviewLowQuality();
            }

            private void OnLostMouseCapture(object sender, MouseEventArgs e)
            {
                DisablePreviewLowQuality();
            }

            private void DisablePreviewLowQuality()
            {
                // Button up and lost capture can both follow one press; the flag makes the second
                // call do nothing. A press released without moving still sets HighQuality.
                if (this.isMousePressed)
                {
                    this.isMousePressed = false;
                    this.track.PreviewMouseMove -= OnPreviewMouseMove;
                    PreviewQualityController.Mode = QualityMode.HighQuality;
                }
            }

            private void SetInternalElements()
            {
                // Applying the template first makes the named part available even before the
                // slider has been rendered; a template without PART_Track throws.
                slider.ApplyTemplate();
                track = (Track)slider.Template.FindName("PART_Track", slider);
                if (track == null)
                {
                    throw new InvalidOperationException("Could not find track element named 'PART_Track'");
                }
            }

            private void RegisterEvents()
            {
                if (this.IsEnabled)
                {
                    this.SetInternalElements();
                    this.track.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
                    this.track.PreviewMouseLeftButtonUp += this.OnPreviewMouseLeftButtonUp;
                    this.track.LostMouseCapture += this.OnLostMouseCapture;
                }
            }

            private void UnregisterEvents()
            {
                // track stays null until the first registration, so there is nothing to unhook
                // before then.
                if (this.track != null)
                {
                    this.track.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
                    this.track.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
                    this.track.LostMouseCapture -= OnLostMouseCapture;
                }
            }
        }
    }
}
