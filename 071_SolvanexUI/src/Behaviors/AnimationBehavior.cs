/*
 * Declares an attached boolean IsSpinEnabled, false by default, that any element can carry. This
 * class only stores and reads the flag and does not act on it.
 */
using System.Windows;

namespace Solvanex.UI.Behaviors
{
   public class AnimationBehavior
   {
      public static readonly DependencyProperty IsSpinEnabledProperty =
         DependencyProperty.RegisterAttached("IsSpinEnabled",
                                             typeof(bool),
                                             typeof(AnimationBehavior),
                                             new PropertyMetadata(false));

      public static bool GetIsSpinEnabled(DependencyObject element)
      {
         return (bool)element.GetValue(IsSpinEnabledProperty);
      }

      public static void SetIsSpinEnabled(DependencyObject element, bool value)
      {
         element.SetValue(IsSpinEnabledProperty, value);
      }
   }
}
