/*
 * Scrolls a ListBox to items added to its ItemsSource while the attached ScrollIntoView flag is
 * true. Turning the flag on hooks Loaded and Unloaded; on load a ListBoxHandler is created and
 * stored in a static map, and it listens to the source collection's CollectionChanged event.
 * Unloading or turning the flag off disposes the handler and removes the map entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.UI.Behaviors
{
    public class ListBoxBehavior
    {
        /// <summary>
        /// Keys are list boxes with a live handler; the map keeps each one referenced until
        /// RemoveListBox runs for it.
        /// </summary>
        private static readonly Dictionary<ListBox, ListBoxHandler> Associations = new Dictionary<ListBox, ListBoxHandler>();

        public static readonly DependencyProperty ScrollIntoViewProperty = DependencyProperty.RegisterAttached("ScrollIntoView",
            typeof(bool), typeof(ListBoxBehavior), new UIPropertyMetadata(false, OnScrollOnNewItemChanged));

        public static bool GetScrollIntoView(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollIntoViewProperty);
        }

        public static void SetScrollIntoView(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollIntoViewProperty, value);
        }

        private static void OnScrollOnNewItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listBox = d as ListBox;

            // Only ListBox targets are handled; the flag is stored but ignored on anything else.
            if (listBox == null) return;

            bool oldValue = (bool)e.OldValue, newValue = (bool)e.NewValue;
            if (newValue == oldValue) return;

            if (newValue)
            {
                listBox.Loaded += OnListBoxLoaded;
                listBox.Unloaded += OnListBoxUnloaded;
            }
            else
            {
                listBox.Loaded -= OnListBoxLoaded;
                listBox.Unloaded -= OnListBoxUnloaded;
                RemoveListBox(listBox);
            }
        }

        private static void OnListBoxLoaded(object sender, RoutedEventArgs e)
        {
            var listBox = (ListBox)sender;

            // The Loaded hook removes itself, so a handler is built on the first load after the
            // flag turns on; the indexer replaces any earlier entry for the same list box.
            listBox.Loaded -= OnListBoxLoaded;
            Associations[listBox] = new ListBoxHandler(listBox);
        }

        private static void OnListBoxUnloaded(object sender, RoutedEventArgs e)
        {
            var listBox = (ListBox)sender;

            // Disposes and removes the handler, then this Unloaded hook removes itself as well.
            RemoveListBox(listBox);
            listBox.Unloaded -= OnListBoxUnloaded;
        }

        private static void RemoveListBox(ListBox listBox)
        {
            // A list box that never loaded has no entry, so this is a no-op for it.
            if (Associations.ContainsKey(listBox))
            {
                Associations[listBox].Dispose();
                Associations.Remove(listBox);
            }
        }


        private class ListBoxHandler : IDisposable
        {
            private readonly ListBox listBox;
            private readonly INotifyCollectionChanged collection;

            public ListBoxHandler(ListBox listBox)
            {
                if (listBox == null)
                    throw new ArgumentNullException("listBox");

                this.listBox = listBox;
                // ItemsSource is read once here; if it is null or does not raise change
                // notifications, no event is hooked and nothing scrolls.
                this.collection = listBox.ItemsSource as INotifyCollectionChanged;

                if (this.collection != null)
                    this.collection.CollectionChanged += OnCollectionChanged;
            }

            public void Dispose()
            {
                if (this.collection != null)
                    this.collection.CollectionChanged -= OnCollectionChanged;
            }

            private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Only Add actions scroll, and only to the first new item; adding three items in
                // one notification scrolls to the first of the three.
                if (e.Action == NotifyCollectionChangedAction.Add)
                    listBox.ScrollIntoView(e.NewItems[0]);
            }
        }
    }
}
