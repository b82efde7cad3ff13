/*
 * Exposes an attached nullable-bool property that moves keyboard focus to a FrameworkElement when
 * the property changes to true, so a binding can drive focus.
 */
using System.Windows;

namespace PelveNex.UI
{
  //http://stackoverflow.com/questions/1356045/set-focus-on-textbox-in-wpf-from-view-model
  public class FocusManagerExtensions
  {
    //Using a DependencyProperty as the backing store for IsFocused.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty IsFocusedProperty =
        DependencyProperty.RegisterAttached("IsFocused", typeof(bool?), typeof(FocusManagerExtensions),
        new FrameworkPropertyMetadata(IsFocusedChanged));

    public static bool? GetIsFocused(DependencyObject element)
    {
      // A null element yields null rather than throwing.
      return element == null ? null : (bool?) element.GetValue(IsFocusedProperty);
    }

    public static void SetIsFocused(DependencyObject element, bool? value)
    {
      // A null element is ignored, so the setter is a no-op.
      if (element != null)
        element.SetValue(IsFocusedProperty, value);
    }

    private static void IsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var element = d as FrameworkElement;
      var newValue = e.NewValue as bool?;
      // Only a change to true on a FrameworkElement acts; false, null and other element types do
      // nothing.
      if (element != null && newValue != null && newValue.Value)
        element.Focus(); //Don't care about false values.
    }
  }
}
