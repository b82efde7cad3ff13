/*
 * WPF element holding two bool dependency properties for the wizard's next and previous buttons.
 * Whenever either value changes, its property-changed callback raises a matching bubbling routed
 * event from this controller, so subscribers and ancestor elements can react. The CLR events only
 * add or remove handlers for those routed events.
 */
using System.Windows;

namespace LandeZa.OpticsPro.Export
{
    public class WizardPageController : UIElement
    {
        #region Public methods

        public event RoutedEventHandler NextButtonEnabledChanged
        {
            // Handlers are kept by WPF's routed-event system and run when a callback below calls
            // RaiseEvent.
            add { this.AddHandler(NextButtonEnabledChangedEvent, value); }
            remove { this.RemoveHandler(NextButtonEnabledChangedEvent, value); }
        }

        public event RoutedEventHandler PreviousButtonEnabledChanged
        {
            add { this.AddHandler(PreviousButtonEnabledChangedEvent, value); }
            remove { this.RemoveHandler(PreviousButtonEnabledChangedEvent, value); }
        }

        public bool NextButtonEnabled
        {
            set { SetValue(NextButtonEnabledProperty, value); }
            get { return (bool)GetValue(NextButtonEnabledProperty); }
        }

        public bool PreviousButtonEnabled
        {
            set { SetValue(PreviousButtonEnabledProperty, value); }
            get { return (bool)GetValue(PreviousButtonEnabledProperty); }
        }
        #endregion Public methods

        #region Public and Internal methods

        /// <summary>
        /// Defaults to true. WPF calls the callback only when the effective value changes, so
        /// setting true on a fresh controller raises nothing, while setting false raises
        /// NextButtonEnabledChanged once.
        /// </summary>
        public static readonly DependencyProperty NextButtonEnabledProperty =
            DependencyProperty.Register(
                "NextButtonEnabled", typeof(bool), typeof(WizardPageController),
                    new PropertyMetadata(true, OnNextButtonEnabledChanged));

        public static void OnNextButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered only on WizardPageController.
            WizardPageController controller = (WizardPageController)d;
            controller.RaiseEvent(new RoutedEventArgs(WizardPageController.NextButtonEnabledChangedEvent, controller));
        }

        /// <summary>
        /// Defaults to false, so PreviousButtonEnabled starts false until it is set to true.
        /// </summary>
        public static readonly DependencyProperty PreviousButtonEnabledProperty =
            DependencyProperty.Register(
                "PreviousButtonEnabled", typeof(bool), typeof(WizardPageController),
                    new PropertyMetadata(false, OnPreviousButtonEnabledChanged));

        public static void OnPreviousButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WizardPageController controller = (WizardPageController)d;
            controller.RaiseEvent(new RoutedEventArgs(WizardPageController.PreviousButtonEnabledChangedEvent, controller));
        }
        
      
        /// <summary>
        /// Registered after the properties, but the callbacks read these fields only when invoked,
        /// after all static fields are set. Bubble routing carries the event from the controller up
        /// through its ancestors.
        /// </summary>
        public static readonly RoutedEvent NextButtonEnabledChangedEvent =
            EventManager.RegisterRoutedEvent("NextButtonEnabledChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WizardPageController));

        public static readonly RoutedEvent PreviousButtonEnabledChangedEvent =
            EventManager.RegisterRoutedEvent("PreviousButtonEnabledChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WizardPageController));

        #endregion Public and Internal methods
    }
}
