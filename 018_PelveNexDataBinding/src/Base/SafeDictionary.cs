/*
 * Wraps a TDictionary behind the lock that SyncLockBase provides. Reads run inside
 * SyncLock.ReadLock(). Mutations run inside ReadUpgradableLock(), with a nested WriteLock() around
 * just the protected virtual change (SetItem, AddItem, RemoveItem, ClearItems). The matching OnXxx
 * hook runs outside the write scope but still inside the upgradable scope. Subclasses override
 * these pairs to alter storage or react to changes. Non-generic IDictionary and ICollection
 * members cast their arguments and forward to the generic ones.
 */
namespace PelveNex.DataBinding.Base
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using PelveNex.DataBinding.Helpers.Lock;

	/// <summary>
	/// The constraint requires TDictionary to implement both the generic and the non-generic
	/// IDictionary and to have a parameterless constructor. This is what lets members such as
	/// IsFixedSize cast Items to IDictionary.
	/// </summary>
	public class SafeDictionary<TKey, TValue, TDictionary> : SyncLockBase, IDictionary<TKey, TValue>, IDictionary where TDictionary : IDictionary<TKey, TValue>, IDictionary, new()
	{
		/// <summary>
		/// Subclass code that touches Items directly does not go through SyncLock.
		/// </summary>
		protected internal readonly IDictionary<TKey, TValue> Items = new TDictionary();

		/// <summary>
		/// Picks which enumerator GetEnumerator returns. When true, the non-generic
		/// IEnumerable.GetEnumerator throws.
		/// </summary>
		private readonly bool _useSafeIterator;

		public SafeDictionary()
			: this(false, LockType.ReaderWriterLockSlim)
		{
		}

		public SafeDictionary(bool useSafeIterator)
			: this(useSafeIterator, LockType.ReaderWriterLockSlim)
		{
		}

		public SafeDictionary(bool useSafeIterator, LockType lockType) : base(lockType)
		{
			_useSafeIterator = useSafeIterator;
		}

		/// <summary>
		/// Called inside the write lock by the indexer setter. It adds the key or replaces its
		/// value.
		/// </summary>
		protected virtual void SetItem(TKey key, TValue value)
		{
			Items[key] = value;
		}

		protected virtual void OnItemSet(TKey key)
		{
		}

		protected virtual void AddItem(TKey key, TValue value)
		{
			Items.Add(key, value);
		}

		protected virtual void OnItemAdded(TKey key)
		{
		}

		protected virtual bool RemoveItem(TKey key)
		{
			return Items.Remove(key);
		}

		protected virtual void OnItemRemoving(TKey key)
		{
		}

		protected virtual void ClearItems()
		{
			Items.Clear();
		}

		protected virtual void OnItemsCleared()
		{
		}

		#region IDictionary<TKey,TValue> Members

		/// <summary>
		/// If AddItem throws, for example on a duplicate key in a Dictionary, the exception leaves
		/// before OnItemAdded, so the hook only sees successful adds.
		/// </summary>
		public void Add(TKey key, TValue value)
		{
			using (SyncLock.ReadUpgradableLock())
			{
				using (SyncLock.WriteLock())
				{
					AddItem(key, value);
				}
				OnItemAdded(key);
			}
		}

		public bool ContainsKey(TKey key)
		{
			using (SyncLock.ReadLock())
			{
				return Items.ContainsKey(key);
			}
		}

		public ICollection<TKey> Keys
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return Items.Keys;
				}
			}
		}

		/// <summary>
		/// OnItemRemoving runs before the write lock is taken and before it is known whether the
		/// key exists, so it also fires for absent keys. The return value comes from RemoveItem.
		/// </summary>
		public bool Remove(TKey key)
		{
			using (SyncLock.ReadUpgradableLock())
			{
				OnItemRemoving(key);
				using (SyncLock.WriteLock())
				{
					return RemoveItem(key);
				}
			}
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			using (SyncLock.ReadLock())
			{
				return Items.TryGetValue(key, out value);
			}
		}

		public ICollection<TValue> Values
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return Items.Values;
				}
			}
		}

		public TValue this[TKey key]
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return Items[key];
				}
			}
			// Assigning through the indexer never throws for a new key; SetItem inserts it, then
			// OnItemSet runs.
			set
			{
				using (SyncLock.ReadUpgradableLock())
				{
					using (SyncLock.WriteLock())
					{
						SetItem(key, value);
					}
					OnItemSet(key);
				}
			}
		}

		#endregion

		#region ICollection<KeyValuePair<TKey,TValue>> Members

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			using (SyncLock.ReadUpgradableLock())
			{
				using (SyncLock.WriteLock())
				{
					ClearItems();
				}
				OnItemsCleared();
			}
		}

		/// <summary>
		/// Matches both key and value through the inner dictionary's ICollection implementation.
		/// </summary>
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			using (SyncLock.ReadLock())
			{
				return Items.Contains(item);
			}
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			using (SyncLock.ReadLock())
			{
				Items.CopyTo(array, arrayIndex);
			}
		}

		public int Count
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return Items.Count;
				}
			}
		}

		public bool IsReadOnly
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return Items.IsReadOnly;
				}
			}
		}

		/// <summary>
		/// Removes by key alone. The pair's value is not compared, so {k, 1} removes an entry
		/// stored as {k, 2}.
		/// </summary>
		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return Remove(item.Key);
		}

		/// <summary>
		/// The read lock covers only the creation of the enumerator. With the plain enumerator,
		/// iteration itself happens after the lock is released. The SafeEnumerator receives
		/// SyncLock along with Items.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			IEnumerator<KeyValuePair<TKey, TValue>> result;
			using (SyncLock.ReadLock())
			{
				result
					= _useSafeIterator
						? new SafeEnumerator<KeyValuePair<TKey, TValue>>(Items, SyncLock)
						: Items.GetEnumerator();
			}
			return result;
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// With the safe iterator enabled, non-generic enumeration is refused rather than handing
		/// back the inner enumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			if (_useSafeIterator)
			{
				throw new InvalidOperationException("IEnumerable.GetEnumerator() method is not available when using UseSafeEnumerator");
			}
			return GetEnumerator();
		}

		#endregion

		#region IDictionary Members

		public void Add(object key, object value)
		{
			Add((TKey)key, (TValue)value);
		}

		public bool Contains(object key)
		{
			return ContainsKey((TKey)key);
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return (IDictionaryEnumerator)GetEnumerator();
		}

		public bool IsFixedSize
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return ((IDictionary)Items).IsFixedSize;
				}
			}
		}

		ICollection IDictionary.Keys
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return (ICollection)Keys;
				}
			}
		}

		/// <summary>
		/// Forwards to the generic Remove and discards its bool result.
		/// </summary>
		public void Remove(object key)
		{
			Remove((TKey)key);
		}

		ICollection IDictionary.Values
		{
			get { return (ICollection)Values; }
		}

		public object this[object key]
		{
			get
			{
				return this[(TKey)key];
			}
			set
			{
				this[(TKey)key] = (TValue)value;
			}
		}

		#endregion

		#region ICollection Members

		/// <summary>
		/// Only KeyValuePair&lt;TKey, TValue&gt;[] arrays are accepted. Any other array type fails
		/// the cast with InvalidCastException.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			CopyTo((KeyValuePair<TKey, TValue>[])array, index);
		}

		public bool IsSynchronized
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return ((IDictionary)Items).IsSynchronized;
				}
			}
		}

		public object SyncRoot
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return ((IDictionary)Items).SyncRoot;
				}
			}
		}
		#endregion
	}
}
