/*
 * Searches the WPF visual tree in two ways. FindChild walks descendants depth first for the first
 * element of type T, optionally also matching its Name. FindParent climbs ancestors to the first
 * element whose runtime type is exactly T. Both return null when nothing matches or the start is
 * null.
 */
using System.Windows.Media;
using System.Windows;

namespace PelveNex.UI
{
    public class UIHelper
    {
        #region General

        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {

            if (parent == null)
                return null;

            T foundChild = default(T);


            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int c = 0; c < childrenCount; c++)
            {
                var currentChild = VisualTreeHelper.GetChild(parent, c);
                var child = currentChild as T;

                // Only children that are not T are descended into, so a T whose Name differs is
                // skipped together with its whole subtree.
                if (child == null)
                {
                    foundChild = FindChild<T>(currentChild, childName);
                    if (foundChild != null)
                        break;
                    continue;
                }

                if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = currentChild as FrameworkElement;
                    if (frameworkElement == null || frameworkElement.Name != childName)
                        continue;
                    foundChild = (T) currentChild;
                    break;
                }
                foundChild = (T) currentChild;
                break;
            }

            return foundChild;
        }

        public static T FindParent<T>(DependencyObject source) where T : DependencyObject
        {
            // The exact type comparison means a subclass of T does not stop the walk, and reaching
            // the root yields null.
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source as T;
        }

        #endregion
    }
}
