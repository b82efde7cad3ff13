/*
 * Holds a list of items in memory and names it after the label of the folder its URI points to.
 * Adds and removals raise CollectionChanged, and two lists are equal when their URIs are equal.
 * Refresh, rename and drop do nothing here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.DataModels
{
    class DopMemoryList : IEditableDopList, IEquatable<IDopList>
    {
        /// <summary>
        /// Backing store exposed directly through Items; AddItem keeps duplicates out.
        /// </summary>
        readonly List<IDopItem> items = new List<IDopItem>();

        public DopMemoryList(IDopUri listUri, IDopListDescription description)
        {
            DopListUri = listUri;

            // The name comes from the directory label. If reading the label throws, a warning is
            // logged and the raw path is used instead.
            var dirName = listUri.ToWindowsPath();
            try
            {
                using (var simpleIO = new DirectoryInfoEx(dirName))
                {
                    Name = simpleIO.Label;
                }
            }
            catch (Exception ex)
            {
                Log.Helper.DataModels().Warn(ex, "Unable to retrieve name from: '{0}'", dirName);
                Name = dirName;
            }
            Description = description;
        }

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public DateTime                         CreationDate { get; private set; }
        public IEnumerable<IDopItem>            Items { get { return items; } }
        public DateTime                         ModificationDate { get; set; }
        public string                           Name { get; set; }
        public IDopUri                          DopListUri { get; set; }
        /// <summary>
        /// Counts by enumerating Items on every call.
        /// </summary>
        public int                              ItemsCount { get { return Items.Count(); } }
        public IDopListDescription              Description { get; private set; }

        public void RefreshItems()
        {}

        public void Rename(string newName)
        {}

        public bool Contains(IDopItem item)
        {
            return items.Contains(item);
        }

        public void AddItem(IDopItem item)
        {
            // Adding an item already in the list is ignored and raises no event; List.Contains
            // uses the item's own Equals.
            if (!items.Contains(item))
            {
                items.Add(item);
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, item));
                }
            }
        }

        public int AddItems(IEnumerable<IDopItem> newItems)
        {
            // Each new item raises its own Add event inside AddItem, then one more Add event lists
            // every element of newItems. The return value is the number of items passed in,
            // duplicates included.
            IDopItem[] items = newItems.ToArray();
            foreach (var item in items)
            {
                AddItem(item);
            }

            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, newItems.ToList()));
            }
            return items.Length;
        }

        public bool CanRemove()
        {
            return true;
        }

        public void RemoveItem(IDopItem itemToRemove)
        {
            items.Remove(itemToRemove);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, itemToRemove));
            }
        }
        public void RemoveItems(IEnumerable<IDopItem> itemsToRemove)
        {
            // The snapshot lets a caller pass a query over Items itself without the list being
            // changed while it is being enumerated.
            IDopItem[] toRemove = itemsToRemove.ToArray();
            foreach (IDopItem item in toRemove)
            {
                RemoveItem(item);
            }

            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, toRemove.ToList()));
            }
        }

        public bool CanDrop(IDropData dropData) { return false; }
        public void Drop(IDropData dropData) { }
        public bool Equals(IDopList other)
        {
            // Two lists are equal when they are the same object or their DopListUri values are
            // equal.
            return (other != null) && (other == this || other.DopListUri.Equals(DopListUri));
        }
    }
}
