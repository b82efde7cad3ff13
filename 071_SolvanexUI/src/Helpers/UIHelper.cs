using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace Solvanex.UI.Helpers
{
    /// <summary>
    /// UI Helper is a class that contains various methods that facilitate search within visual tree or logical tree
    /// </summary>
    public class UIHelper
    {
        /// <summary>
        /// Finds a child of a given item on the visual tree.
        /// </summary>
        /// <typeparam name="T">The type of the queried item.</typeparam>
        /// <param name="parent">A direct parent of the queried item.</param>
        /// <param name="childName">x:Name or Name of child. </param>
        /// <returns>The first child item that matches the submitted type parameter.
        /// If not matching item can be found, a null parent is being returned.</returns>
        public static T FindChild<T>(DependencyObject parent, string childName)where T : DependencyObject
        {
            // Confirm parent is valid.
            if (parent == null) return null;

            var foundChild = default(T);

            // Depth-first search: each child is tested, and children that do not match are
            // descended into before the next sibling.
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                var childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // Names are compared only for FrameworkElement children. A child of type T
                    // with another name is searched into like any other child.
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }

                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    // With a null or empty name, the first child of type T wins.
                    break;
                }
            }

            return foundChild;
     
        }

        /// <summary>
        /// Finds a parent of a given item on the visual tree.
        /// </summary>
        /// <typeparam name="T">The type of the queried item.</typeparam>
        /// <param name="source">The current item.</param>
        /// <returns>The first parent item that matches the submitted type parameter.
        /// If not matching item can be found, a null reference is being returned.</returns>
        public static T FindParent<T>(DependencyObject source) where T : DependencyObject
        {
            // Starts with the source itself, so a source that already is a T is returned. Null in
            // gives null out.
            while (null != source && !(source is T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source as T;
        }

        public static T FindChildWindow<T>(Window window)
             where T : Window
        {
            // SingleOrDefault throws when more than one owned window is of type T.
            return window.OwnedWindows.OfType<T>().SingleOrDefault();
        }

        public static T WaitForChildWindow<T>(Window window, int timeout)
            where T : Window
        {
            var loop = 0;
            var childWindow = default(T);

            // Polls every 100 ms while loop x 100 is below the timeout. A timeout of 250 gives
            // three checks; a timeout of 0 gives none and returns null. Each check sleeps, even
            // the successful one.
            while (childWindow == null && loop++ * 100 < timeout)
            {
                childWindow = FindChildWindow<T>(window);
                Thread.Sleep(100);
            }

            return childWindow;
        }
    }
}
