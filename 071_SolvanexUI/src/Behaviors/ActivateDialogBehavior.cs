/*
 * When the window carrying this behavior is activated, this looks among the windows owned by the
 * application's main window, following ownership down any number of levels, for one shown as a
 * modal dialog, and activates it. Dialog status comes from WPF's private Window field
 * _showingAsDialog, looked up once by reflection in the static constructor. If that lookup returns
 * null, no window counts as a dialog and activation changes nothing.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace Solvanex.UI.Behaviors
{
   public class ActivateDialogBehavior : Behavior<Window>
   {
      private static readonly FieldInfo IsDialogField;

      static ActivateDialogBehavior()
      {
         IsDialogField = typeof(Window).GetField("_showingAsDialog", BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.GetField | BindingFlags.NonPublic);
      }

      protected override void OnAttached()
      {
         base.OnAttached();

         AssociatedObject.Activated += OnWindowActivated;
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();

         AssociatedObject.Activated -= OnWindowActivated;
      }

      private void OnWindowActivated(object sender, EventArgs e)
      {
         var window = Application.Current.MainWindow;
         var dialogWindow = GetTopMostDialogWindow(window);
         if (dialogWindow != null)
         {
            dialogWindow.Activate();
         }
      }

      /// <summary>
      /// Depth-first search that tries what dialogs own before what other owned windows own, and
      /// checks the window itself last, so the deepest dialog wins. For example, if the main window
      /// owns dialog A and A owns dialog B, the call on A recurses into B; B owns nothing and is a
      /// dialog, so B is returned.
      /// </summary>
      private Window GetTopMostDialogWindow(Window window)
      {
         var ownedWindows = window.OwnedWindows.Cast<Window>().ToArray();
         var dialogs = ownedWindows.Where(IsDialogWindow).ToArray();
         foreach (var dialog in dialogs)
         {
            var topmost = GetTopMostDialogWindow(dialog);
            if (topmost != null)
            {
               return topmost;
            }
         }
         foreach (var ownedWindow in ownedWindows.Except(dialogs))
         {
            var topmost = GetTopMostDialogWindow(ownedWindow);
            if (topmost != null)
            {
               return topmost;
            }
         }

         if (IsDialogWindow(window))
         {
            return window;
         }

         return null;
      }

      private bool IsDialogWindow(Window window)
      {
         return IsDialogField != null && (bool) IsDialogField.GetValue(window);
      }
   }
}
