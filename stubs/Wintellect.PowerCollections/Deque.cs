// Stand-in for Wintellect.PowerCollections.Deque<T> (library not served here): only the members
// the code calls, with the library's behaviour.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// A double-ended queue: items can be added and read at the front in constant time.
    /// </summary>
    public class Deque<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();

        public int Count
        {
            get { return items.Count; }
        }

        public void AddToFront(T item)
        {
            items.AddFirst(item);
        }

        /// <summary>
        /// Returns the front item without removing it; throws when the deque is empty.
        /// </summary>
        public T GetAtFront()
        {
            if (items.Count == 0)
            {
                throw new InvalidOperationException("The collection is empty.");
            }
            return items.First.Value;
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        /// <summary>
        /// Removes the first occurrence of item; returns false when it is not there.
        /// </summary>
        public bool Remove(T item)
        {
            return items.Remove(item);
        }
    }
}
