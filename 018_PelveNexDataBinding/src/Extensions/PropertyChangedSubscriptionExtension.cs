/*
 * Keeps, for each source object, the filtering wrappers that Subscribe attaches to
 * PropertyChanged, so that Unsubscribe can find and detach the same wrapper. The table holds its
 * sources weakly, so its entries do not keep a source alive. Each entry pairs the caller's handler
 * with the comma-joined property names and the wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PelveNex.DataBinding.Extensions
{
    /// <summary>
    /// Calls a handler only when one of the named properties of an object changes (or when all
    /// of them are announced changed with an empty name); Unsubscribe takes the same arguments.
    /// </summary>
    public static class PropertyChangedSubscriptionExtension
    {
        private static readonly ConditionalWeakTable<INotifyPropertyChanged, List<Tuple<PropertyChangedEventHandler, string, PropertyChangedEventHandler>>> Subscriptions =
            new ConditionalWeakTable<INotifyPropertyChanged, List<Tuple<PropertyChangedEventHandler, string, PropertyChangedEventHandler>>>();

        public static void Subscribe<T>(this T source, PropertyChangedEventHandler handler, params Expression<Func<T, object>>[] properties) where T : INotifyPropertyChanged
        {
            var names = properties.Select(p => p.GetPropertyNameFromExpression()).ToArray();
            // With no properties given, names is empty and only null or empty property names reach
            // the handler.
            PropertyChangedEventHandler filter = (sender, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || names.Contains(e.PropertyName))
                {
                    handler(sender, e);
                }
            };
            var list = Subscriptions.GetOrCreateValue(source);
            lock (list)
            {
                // Subscribing the same handler with the same names twice adds two entries and two
                // wrappers, and each Unsubscribe removes one.
                list.Add(Tuple.Create(handler, string.Join(",", names), filter));
            }

            source.PropertyChanged += filter;
        }

        public static void Unsubscribe<T>(this T source, PropertyChangedEventHandler handler, params Expression<Func<T, object>>[] properties) where T : INotifyPropertyChanged
        {
            var key = string.Join(",", properties.Select(p => p.GetPropertyNameFromExpression()));
            var list = Subscriptions.GetOrCreateValue(source);
            Tuple<PropertyChangedEventHandler, string, PropertyChangedEventHandler> found;
            lock (list)
            {
                // The match is exact and ordered: x => x.A, x => x.B gives "A,B", which does not
                // match a Subscribe given B then A.
                found = list.FirstOrDefault(s => s.Item1 == handler && s.Item2 == key);
                if (found == null)
                {
                    return;
                }

                list.Remove(found);
            }

            // Detaches the wrapper, because the caller's handler was never attached directly.
            source.PropertyChanged -= found.Item3;
        }
    }
}
