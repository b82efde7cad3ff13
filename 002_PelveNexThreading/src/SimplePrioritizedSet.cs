using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace PelveNex.Threading
{
    /// <summary>
    /// A sorted set of distinct items ordered by priority and then insertion id. It also remembers
    /// items that were taken but are not finished yet.
    /// </summary>
    internal class SimplePrioritizedSet<TItem> : IComparer<SimplePrioritizedSet<TItem>.Item>
    {
        private readonly IDictionary<TItem, bool> itemsInProcess;
        private readonly SortedSet<Item> internalCollection;
        private readonly object syncLock = new object();

        internal SimplePrioritizedSet()
        {
            itemsInProcess = new Dictionary<TItem, bool>();
            internalCollection = new SortedSet<Item>(this);
        }

        public int Compare(Item a, Item b)
        {
            //if we have a duplicate item, the underlying SortedSet will consider it as duplicate, thus will not be added to the set.
            //the problem with this is the to pass in a different priority along with the item, as we always return the item from 
            //the set, which is already contained in the set

            //if item is same, return 0
            if (EqualityComparer<TItem>.Default.Equals(a.WorkItem, b.WorkItem))
            {
                return 0;
            }

            //compare priority
            var priorityComparision = a.Priority.CompareTo(b.Priority);

            //if priority is equal, compare id's
            if (priorityComparision == 0)
            {
                // Ids come from a global counter, so equal priorities give first-in, first-out
                // order.
                return a.Id.CompareTo(b.Id);
            }

            return priorityComparision; //return priority comparision
        }

        public bool TryAdd(KeyValuePair<int, TItem> item)
        {
            lock (syncLock)
            {
                if (itemsInProcess.ContainsKey(item.Value))
                {
                    //item is already in process, item will not be added and item that is already in process will not be processed again!
                    return false;
                }

                var itemHashCode = item.Value.GetHashCode();

                var itemExists = internalCollection.FirstOrDefault(i => i.WorkItem.GetHashCode() == itemHashCode && EqualityComparer<TItem>.Default.Equals(i.WorkItem, item.Value));

                // Only a lower (more urgent) priority replaces the entry. Example: queued at 5 and
                // added at 2, it moves to 2; added at 7 instead, it stays at 5.
                if (itemExists != null && itemExists.Priority > item.Key)
                {
                    internalCollection.Remove(itemExists);
                    internalCollection.Add(new Item { Priority = item.Key, WorkItem = item.Value });
                }
                else
                {
                    if (itemExists == null)//do not add if priority is lower, this is existing the if "itemExists.Priority > priority" cannot happen anymore
                    {
                        internalCollection.Add(new Item { Priority = item.Key, WorkItem = item.Value });
                    }
                }
            }

            return true;
        }

        public bool TryTake(out KeyValuePair<int, TItem> item)
        {
            lock (syncLock)
            {
                if (internalCollection.Count > 0)
                {
                    var first = internalCollection.First();

                    item = new KeyValuePair<int, TItem>(first.Priority, first.WorkItem);

                    // The item is marked in process before removal, so later adds are refused
                    // until TryRemove is called.
                    itemsInProcess[item.Value] = true;

                    return internalCollection.Remove(first);
                }
            }

            item = new KeyValuePair<int, TItem>();

            return false;
        }

        public bool TryRemove(TItem item)
        {
            lock (syncLock)
            {
                return itemsInProcess.Remove(item);
            }
        }

        public int Count
        {
            get
            {
                lock (syncLock)
                {
                    return internalCollection.Count;
                }
            }
        }

        internal class Item
        {
            /// <summary>
            /// Static per closed generic type, so ids are shared by all sets of the same TItem.
            /// </summary>
            private static long id;

            internal Item()
            {
                Id = Interlocked.Increment(ref id);
            }

            internal int Priority { get; set; }

            internal long Id { get; private set; }

            internal TItem WorkItem { get; set; }
        }
    }
}
