/*
 * Attached property that turns a slider drag into a pair of begin/end transaction commands.
 * Setting Commands on a Slider hooks its mouse events once, tracked in a static map. A press opens
 * the transaction, and a release or a loss of capture closes it. The map's flag makes sure each
 * Begin is matched by exactly one End. The command object is read each time an event fires, so
 * later changes to the property apply without re-hooking. Unload detaches the handlers and drops
 * the slider; the next Loaded restores them.
 */
using Solvanex.Correction.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvanex.Correction.Common.Behaviors
{
    public static class SliderTransactionCommandBehavior
    {
        /// <summary>
        /// The property can be set on any Control, but the change handler hooks only Slider
        /// instances and ignores everything else.
        /// </summary>
        public static readonly DependencyProperty CommandsProperty = DependencyProperty.RegisterAttached("Commands", typeof(ITransactionCommands), typeof(SliderTransactionCommandBehavior), new UIPropertyMetadata(null, OnTransactionCommandsChanged));
        /// <summary>
        /// Maps each hooked slider to whether its transaction is open. Entries are removed on
        /// unload and added again when the slider is loaded again.
        /// </summary>
        private static readonly Dictionary<Slider, bool> RegisteredSliders = new Dictionary<Slider, bool>();

        #region Get/set

        public static ITransactionCommands GetCommands(Control control)
        {
            return (ITransactionCommands)control.GetValue(CommandsProperty);
        }

        public static void SetCommands(Control control, ITransactionCommands value)
        {
            control.SetValue(CommandsProperty, value);
        }

        #endregion Get/set

        private static void OnTransactionCommandsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Slider slider = dependencyObject as Slider;
            // Only the first assignment hooks events; later reassignments, including to null,
            // leave the handlers in place and only change what ExecuteCommand finds.
            if (slider == null || RegisteredSliders.ContainsKey(slider))
                return;
            RegisteredSliders.Add(slider, false);
            RegisterSliderEvents(slider);
        }

        private static void RegisterSliderEvents(Slider slider)
        {
            slider.PreviewMouseDown += OnPreviewMouseDown;
            slider.PreviewMouseUp += OnPreviewMouseUp;
            slider.LostMouseCapture += OnLostMouseCapture;
            slider.Unloaded += OnSliderUnloaded;
        }

        private static void UnregisterSliderEvents(Slider slider)
        {
            slider.PreviewMouseDown -= OnPreviewMouseDown;
            slider.PreviewMouseUp -= OnPreviewMouseUp;
            slider.LostMouseCapture -= OnLostMouseCapture;
            slider.Unloaded -= OnSliderUnloaded;
        }

        /// <summary>
        /// After unload the slider leaves the map; its handlers are re-attached when it is loaded
        /// again.
        /// </summary>
        private static void OnSliderUnloaded(object sender, RoutedEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                UnregisterSliderEvents(slider);
                RegisteredSliders.Remove(slider);
                // Removing before adding keeps a single Loaded subscription even if Unloaded fires
                // more than once before the next load.
                slider.Loaded -= OnSliderLoaded;
                slider.Loaded += OnSliderLoaded;
            }
        }

        private static void OnSliderLoaded(object sender, RoutedEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider == null)
                return;
            // The Loaded handler runs once; the next unload installs it again.
            slider.Loaded -= OnSliderLoaded;
            // If the property change handler has already registered the slider again, adding it
            // here would throw on the duplicate dictionary key.
            if (RegisteredSliders.ContainsKey(slider))
                return;
            RegisteredSliders.Add(slider, false);
            RegisterSliderEvents(slider);
        }

        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
                OpenTransaction(slider);
        }

        private static void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
                CloseTransaction(slider);
        }

        /// <summary>
        /// Losing capture closes the transaction when a drag ends without a mouse-up reaching the
        /// slider.
        /// </summary>
        private static void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
                CloseTransaction(slider);
        }

        private static void OpenTransaction(Slider slider)
        {
            // The flag stops a second Begin if mouse-down repeats before the transaction is
            // closed.
            if (!RegisteredSliders[slider])
            {
                RegisteredSliders[slider] = true;
                ExecuteCommand(slider, x => x.BeginTransactionCommand);
            }
        }

        private static void CloseTransaction(Slider slider)
        {
            // Mouse-up and lost capture can both fire for one drag; the flag makes End run once.
            if (RegisteredSliders[slider])
            {
                RegisteredSliders[slider] = false;
                ExecuteCommand(slider, x => x.EndTransactionCommand);
            }
        }

        /// <summary>
        /// A null Commands value skips execution silently, yet the caller has already flipped the
        /// flag, so open/closed tracking stays consistent.
        /// </summary>
        private static void ExecuteCommand(Slider slider, Func<ITransactionCommands, ICommand> command)
        {
            ITransactionCommands commands = GetCommands(slider);
            if (commands != null)
                command(commands).Execute(null);
        }
    }
}
