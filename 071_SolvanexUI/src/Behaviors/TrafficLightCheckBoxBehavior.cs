/*
 * Keeps two attached flags on a CheckBox, IsYesButtonChecked and IsNoButtonChecked. Each is true
 * while the mouse is over the template's YesButton or NoButton, and is reset when the pointer
 * leaves or the button is clicked. The buttons are found in the template on Loaded, and their
 * events are hooked then. Unloaded unhooks them, clears both flags and waits for the next Loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using PelveNex.Extensions;

namespace Solvanex.UI.Behaviors
{
   public class TrafficLightCheckBoxBehavior : Behavior<CheckBox>
   {
      public static readonly DependencyProperty IsYesButtonCheckedProperty = DependencyProperty.RegisterAttached("IsYesButtonChecked", typeof(bool), typeof(TrafficLightCheckBoxBehavior), new PropertyMetadata(false));
      public static readonly DependencyProperty IsNoButtonCheckedProperty = DependencyProperty.RegisterAttached("IsNoButtonChecked", typeof(bool), typeof(TrafficLightCheckBoxBehavior), new PropertyMetadata(false));

      /// <summary>
      /// Maps each flag to the button that drives it. Static fields are initialised before this
      /// instance initialiser runs, so both keys are registered properties. The values stay null
      /// until OnLoaded fills them.
      /// </summary>
      private readonly Dictionary<DependencyProperty, Button> buttons = new Dictionary<DependencyProperty, Button>
                                                                        {
                                                                           {IsYesButtonCheckedProperty, null},
                                                                           {IsNoButtonCheckedProperty, null}
                                                                        };

      protected override void OnAttached()
      {
         base.OnAttached();
         AssociatedObject.Loaded += OnLoaded;
         AssociatedObject.Unloaded += OnUnloaded;
      }

      private void OnLoaded(object sender, RoutedEventArgs e)
      {
         AssociatedObject.Loaded -= OnLoaded;
         // Applying the template first makes sure the named parts exist. The casts require both
         // parts to be Buttons.
         AssociatedObject.ApplyTemplate();
         buttons[IsYesButtonCheckedProperty] = (Button)AssociatedObject.Template.FindName("YesButton", AssociatedObject);
         buttons[IsNoButtonCheckedProperty] = (Button)AssociatedObject.Template.FindName("NoButton", AssociatedObject);
         RegisterEvents();
      }

      private void OnUnloaded(object sender, RoutedEventArgs e)
      {
         if (AssociatedObject == null)
         {
            return;
         }
         // Unloading releases the buttons and clears both flags; Loaded hooks the buttons up
         // again if the checkbox is loaded again.
         UnregisterEvents();
         AssociatedObject.ClearValue(IsYesButtonCheckedProperty);
         AssociatedObject.ClearValue(IsNoButtonCheckedProperty);
         AssociatedObject.Loaded += OnLoaded;
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();
         AssociatedObject.Loaded -= OnLoaded;
         UnregisterEvents();
      }

      /// <summary>
      /// The sender identifies which of the two buttons fired, and SwitchState turns that into the
      /// matching flag.
      /// </summary>
      private void OnMouseEnter(object sender, MouseEventArgs e)
      {
         SwitchState(sender, true);
      }

      private void OnMouseLeave(object sender, MouseEventArgs e)
      {
         SwitchState(sender, false);
      }

      private void OnClick(object sender, RoutedEventArgs routedEventArgs)
      {
         SwitchState(sender, false);
      }

      private void SwitchState(object sender, bool value)
      {
         // Searches the two entries for the one whose button is the sender, and sets that entry's
         // flag on the checkbox.
         var dependencyProperty = buttons.First(x => x.Value.Equals(sender)).Key;
         AssociatedObject.SetValue(dependencyProperty, value);
      }

      private void RegisterEvents()
      {
         buttons.Values.ForEach(x =>
         {
            x.MouseEnter += OnMouseEnter;
            x.MouseLeave += OnMouseLeave;
            x.Click += OnClick;
         });
      }

      private void UnregisterEvents()
      {
         buttons.Values.ForEach(x =>
         {
            x.MouseEnter -= OnMouseEnter;
            x.MouseLeave -= OnMouseLeave;
            x.Click -= OnClick;
         });
      }
   }
}
