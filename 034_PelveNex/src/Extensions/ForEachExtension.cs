using System;
using System.Collections.Generic;

namespace PelveNex.Extensions
{
    public static class ForEachExtension
    {
        /// <summary>
        /// Runs eagerly over the whole sequence, and an exception from action stops the loop.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }

        /// <summary>
        /// Unpacks each pair so dictionaries can be walked with a two-argument action.
        /// </summary>
        /// <summary>
        /// Runs actionIfTrue on each item while condition holds, actionIfFalse otherwise; condition
        /// is asked again before each item, so an action can switch it for the items after it.
        /// </summary>
        public static void ForEachIf<T>(this IEnumerable<T> enumeration, Func<bool> condition, Action<T> actionIfTrue, Action<T> actionIfFalse)
        {
            foreach (T item in enumeration)
            {
                if (condition())
                {
                    actionIfTrue(item);
                }
                else
                {
                    actionIfFalse(item);
                }
            }
        }

        public static void ForEach<TKey, TValue>(this IEnumerable<KeyValuePair<TKey,TValue>> enumerable, Action<TKey,TValue> action)
        {
            foreach (var item in enumerable)
            {
                action(item.Key, item.Value);
            }
        }
    }
}
