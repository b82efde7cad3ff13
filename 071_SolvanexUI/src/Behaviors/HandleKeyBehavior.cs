/*
 * Lets markup name keys that a control should swallow. Setting the HandledKeys attached property
 * on a FrameworkElement to a comma-separated list of Key names creates a holder that parses the
 * list and listens to the element's KeyDown, marking matching key presses as handled. Holders are
 * kept per element in a static dictionary. Setting the property again replaces the holder's key
 * list, and the element's Unloaded event unhooks the holder and drops it from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PostSharp.Patterns.Contracts;

namespace Solvanex.UI.Behaviors
{
    public class HandleKeyBehavior
    {
        public static readonly DependencyProperty HandledKeysProperty =
            DependencyProperty.RegisterAttached("HandledKeys", typeof(string), typeof(HandleKeyBehavior), new PropertyMetadata(null, OnHandledKeysChanged));

        /// <summary>
        /// Holds each element strongly until its Unloaded event runs; an element that never unloads
        /// stays referenced here.
        /// </summary>
        private static readonly Dictionary<FrameworkElement, HandleKeyHolder> HandleKeyHolderDictionary =
            new Dictionary<FrameworkElement, HandleKeyHolder>();

        public static string GetHandledKeys(Control control)
        {
            return (string)control.GetValue(HandledKeysProperty);
        }

        public static void SetHandledKeys(Control control, string value)
        {
            control.SetValue(HandledKeysProperty, value);
        }

        private static void OnHandledKeysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            var handledKeysValue = (string)e.NewValue;
            if (element != null)
            {
                HandleKeyHolder handleKeyHolder;
                // A null or empty value on an element without a holder does nothing; only the
                // first non-empty value creates a holder and hooks Unloaded.
                if (!HandleKeyHolderDictionary.TryGetValue(element, out handleKeyHolder))
                {
                    if (!string.IsNullOrEmpty(handledKeysValue))
                    {
                        handleKeyHolder = new HandleKeyHolder(element, handledKeysValue);
                        HandleKeyHolderDictionary[element] = handleKeyHolder;
                        element.Unloaded += OnElementUnloaded;
                    }
                }
                else
                {
                    // For an existing holder, a null or empty value clears its keys and unhooks
                    // KeyDown, but the holder stays in the dictionary until the element unloads.
                    handleKeyHolder.SetKeys(handledKeysValue);
                }
            }
        }
        static void OnElementUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var element = sender as FrameworkElement;
            if (element != null)
            {
                HandleKeyHolder handleKeyHolder;
                HandleKeyHolderDictionary.TryGetValue(element, out handleKeyHolder);
                if (handleKeyHolder != null)
                {
                    handleKeyHolder.UnregisterEvents();
                    HandleKeyHolderDictionary.Remove(element);
                }

                element.Unloaded -= OnElementUnloaded;
            }
        }

        private class HandleKeyHolder
        {
            private readonly FrameworkElement element;

            private readonly IList<Key> keys;

            public HandleKeyHolder([NotNull] FrameworkElement element, [Required] string commaSeparatedKeys)
            {
                this.keys = new List<Key>();
                this.element = element;
                this.SetKeys(commaSeparatedKeys);
            }

            public void SetKeys(string commaSeparatedKeys)
            {
                keys.Clear();

                if (!string.IsNullOrEmpty(commaSeparatedKeys))
                {
                    // Names are matched to Key members by Enum.TryParse, so "Enter,Escape" yields
                    // two keys and a numeric entry is taken as the Key with that value. An unknown
                    // name throws after the list has already been cleared and partly refilled, and
                    // the earlier KeyDown subscription stays in place.
                    var splitKeys = commaSeparatedKeys.Split(',');
                    foreach (string key in splitKeys)
                    {
                        Key k;
                        if (Enum.TryParse(key, out k))
                        {
                            keys.Add(k);
                        }
                        else
                        {
                            throw new ArgumentException(string.Format("This key name {0} could not be parsed", key));
                        }
                    }
                }
                // Unhooking first keeps repeated calls from adding the handler twice; with no keys
                // the element ends up with no handler at all.
                this.UnregisterEvents();
                if (keys.Any())
                {
                    RegisterEvents();
                }
            }

            public void UnregisterEvents()
            {
                element.KeyDown -= OnKeyDown;
            }

            private void RegisterEvents()
            {
                element.KeyDown += OnKeyDown;
            }

            private void OnKeyDown(Object sender, KeyEventArgs keyEventArgs)
            {
                // Marking a listed key as handled stops KeyDown from reaching ordinary handlers
                // further up the tree.
                if (keys.Contains(keyEventArgs.Key))
                {
                    keyEventArgs.Handled = true;
                }
            }
        }
    }
}
