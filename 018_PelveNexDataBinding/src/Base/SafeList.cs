/*
 * Lock-guarded lists. SafeList<TItem> fixes the storage to List<TItem>, and SafeList<TItem, TList>
 * wraps any IList<TItem> with a parameterless constructor. It uses the same scheme as
 * SafeDictionary: reads under ReadLock, and mutations under ReadUpgradableLock with a nested
 * WriteLock around a protected virtual change, plus an OnXxx hook. Non-generic IList members first
 * check the object's type with IsCompatibleObject and then forward to the generic members.
 */
namespace PelveNex.DataBinding.Base
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Threading;

	using PelveNex.DataBinding.Helpers.Lock;

	/// <summary>
	/// Let's you easily <em>lock</em> a list.
	/// It's simply a wrapper around the <see cref="List{TItem}"/> which uses a <see cref="ReaderWriterLockSlim"/>
	/// to safely share synchronized read and write access between multiple threads.
	/// </summary>
	/// <typeparam name="TItem">The type of the list</typeparam>
	public class SafeList<TItem> : SafeList<TItem, List<TItem>>
	{
		/// <summary>
		/// Passes false, so iteration uses the inner list's own enumerator. The chain ends at the
		/// ReaderWriterLockSlim lock type.
		/// </summary>
		public SafeList()
			: base(false)
		{
		}
		public SafeList(bool useSafeIterator)
			: base(useSafeIterator)
		{
		}
	}


	/// <summary>
	/// Let's you easily <em>lock</em> any list
	/// It's simply a wrapper around the <see cref="List{TItem}"/> which uses a <see cref="ReaderWriterLockSlim"/>
	/// to safely share synchronized read and write access between multiple threads.
	/// </summary>
	/// <typeparam name="TItem">The type of the list</typeparam>
	/// <typeparam name="TList">The type of the actual list instance</typeparam>
	[DebuggerDisplay("ListType: {typeof(TList).Name}, ItemType: {typeof(TItem).Name}, Count: {Items.Count}")]
	public class SafeList<TItem, TList> : SyncLockBase, IList<TItem>, IList where TList : IList<TItem>, new()
	{
		#region Implementation

		/// <summary>
		/// Filled lazily by ICollection.SyncRoot.
		/// </summary>
		private object _syncRoot;

		protected internal readonly TList Items = new TList();

		private readonly bool _useSafeIterator;

		#endregion

		/// <summary>
		/// Turns an incompatible value into an ArgumentException that names the value and TItem.
		/// </summary>
		private static void VerifyValueType(object value)
		{
			if (!IsCompatibleObject(value))
			{
				throw new ArgumentException(string.Format("Value '{0}' is not of type '{1}'", value, typeof(TItem)));
			}
		}

		/// <summary>
		/// A value is accepted when it is a TItem, or when it is null and TItem is a reference
		/// type. With TItem = string, null passes; with TItem = int, null fails, and so does a
		/// boxed long.
		/// </summary>
		private static bool IsCompatibleObject(object value)
		{
			if (!(value is TItem))
			{
				if (value != null || typeof(TItem).IsValueType)
				{
					return false;
				}
			}
			return true;
		}

		public SafeList() : this(false, LockType.ReaderWriterLockSlim)
		{
		}

		public SafeList(LockType lockType) : this(false, lockType)
		{
		}

		public SafeList(bool useSafeIterator) : this(useSafeIterator, LockType.ReaderWriterLockSlim)
		{
		}
		public SafeList(bool useSafeIterator, LockType lockType) : base(lockType)
		{
			_useSafeIterator = useSafeIterator;
		}

		/// <summary>
		/// Valid indexes run from 0 to Count - 1. With Count 3, index 3 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		protected virtual void SetItem(int index, TItem item)
		{
			if (index < 0 || index >= Items.Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			Items[index] = item;
		}

		protected virtual void OnItemSet(int index)
		{
		}

		/// <summary>
		/// Returns the index the item landed at, which is passed to OnItemAdded. Adding to a
		/// two-item list returns 2.
		/// </summary>
		protected virtual int AddItem(TItem item)
		{
			Items.Add(item);
			return Items.Count - 1;
		}

		protected virtual void OnItemAdded(int index)
		{
		}

		/// <summary>
		/// Unlike SetItem, this accepts index == Count, which appends. With Count 3, index 3 is
		/// allowed and 4 throws.
		/// </summary>
		protected virtual void InsertItem(int index, TItem item)
		{
			if ((index < 0) || (index > Items.Count))
			{
				throw new ArgumentOutOfRangeException();
			}
			Items.Insert(index, item);
		}

		protected virtual void OnItemInserted(int index)
		{
		}

		protected virtual void RemoveItemAt(int index)
		{
			if ((index < 0) || (index >= Items.Count))
			{
				throw new ArgumentOutOfRangeException();
			}
			Items.RemoveAt(index);
		}

		protected virtual void OnItemRemovingAt(int index)
		{
		}

		/// <summary>
		/// Captures the index before removing, so the first matching position is reported. From [a,
		/// b, a], removing a returns 0 and leaves [b, a]. A missing item returns -1.
		/// </summary>
		protected virtual int RemoveItem(TItem item)
		{
			var index = Items.IndexOf(item);

			return !Items.Remove(item) ? -1 : index;
		}

		protected virtual void OnItemRemoving(int index)
		{
		}

		protected virtual void ClearItems()
		{
			Items.Clear();
		}

		protected virtual void OnItemsCleared()
		{
		}

		#region IList<TItem> Members


		public void Add(TItem item)
		{
			using (SyncLock.ReadUpgradableLock())
			{
				int index;
				using (SyncLock.WriteLock())
				{
					index = AddItem(item);
				}
				OnItemAdded(index);
			}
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

		public bool Contains(TItem item)
		{
			using (SyncLock.ReadLock())
			{
				return Items.Contains(item);
			}
		}

		public void CopyTo(TItem[] array, int arrayIndex)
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

		/// <summary>
		/// The lookup under the upgradable lock decides whether OnItemRemoving runs, and the hook
		/// gets the position before removal. RemoveItem then searches again inside the write lock,
		/// and its result decides the return value.
		/// </summary>
		public bool Remove(TItem item)
		{
			using (SyncLock.ReadUpgradableLock())
			{
				var index = Items.IndexOf(item);
				if (index != -1)
				{
					OnItemRemoving(index);
					using (SyncLock.WriteLock())
					{
						index = RemoveItem(item);
					}
				}
				return index != -1;
			}
		}

		public int IndexOf(TItem item)
		{
			using (SyncLock.ReadLock())
			{
				return Items.IndexOf(item);
			}
		}

		/// <summary>
		/// If InsertItem rejects the index, the exception skips OnItemInserted.
		/// </summary>
		public void Insert(int index, TItem item)
		{
			using (SyncLock.ReadUpgradableLock())
			{
				using (SyncLock.WriteLock())
				{
					InsertItem(index, item);
				}
				OnItemInserted(index);
			}
		}

		/// <summary>
		/// OnItemRemovingAt runs before RemoveItemAt checks bounds, so the hook can receive an
		/// out-of-range index just before the exception.
		/// </summary>
		public void RemoveAt(int index)
		{
			using (SyncLock.ReadUpgradableLock())
			{
				OnItemRemovingAt(index);
				using (SyncLock.WriteLock())
				{
					RemoveItemAt(index);
				}
			}
		}

		public TItem this[int index]
		{
			get
			{
				using (SyncLock.ReadLock())
				{
					return Items[index];
				}
			}
			set
			{
				using (SyncLock.ReadUpgradableLock())
				{
					using (SyncLock.WriteLock())
					{
						SetItem(index, value);
					}
					OnItemSet(index);
				}
			}
		}

		#endregion

		#region IList Members

		/// <summary>
		/// The type check happens before any lock is taken. The result is IndexOf of the value
		/// after the add, which is the first matching position: adding x to [x] returns 0, not 1.
		/// </summary>
		int IList.Add(object value)
		{
			VerifyValueType(value);
			using (SyncLock.ReadUpgradableLock())
			{
				Add((TItem)value);
				return IndexOf((TItem)value);
			}
		}

		/// <summary>
		/// An incompatible value returns false without taking the lock. IndexOf likewise returns
		/// -1.
		/// </summary>
		bool IList.Contains(object value)
		{
			return IsCompatibleObject(value) && Contains((TItem)value);
		}

		int IList.IndexOf(object value)
		{
			return IsCompatibleObject(value) ? IndexOf((TItem)value) : -1;
		}

		void IList.Insert(int index, object value)
		{
			VerifyValueType(value);
			Insert(index, (TItem)value);
		}

		void IList.Remove(object value)
		{
			// If the value is not a valid type for this list, nothing is removed
			if (IsCompatibleObject(value))
			{
				Remove((TItem)value);
			}
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				VerifyValueType(value);
				this[index] = (TItem)value;
			}
		}

		/// <summary>
		/// The checks follow the non-generic ICollection contract. For the space check, with a
		/// length-5 array, index 3 and Count 3, only 2 slots remain, so it throws. A TItem[] goes
		/// to the locked generic CopyTo. Any other array must have an element type related to TItem
		/// and must be usable as object[]. Element types that are value types fail that test. A
		/// store that still mismatches at runtime is reported as ArgumentException.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			if (array == null)
			{
				throw new NullReferenceException("Argument 'array' is null");
			}
			if (array.Rank != 1)
			{
				throw new ArgumentException("Multi dimensionnal array is not supported");
			}
			if (array.GetLowerBound(0) != 0)
			{
				throw new ArgumentException("Non zero base array is not supported");
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (array.Length - index < Count)
			{
				throw new ArgumentException("Array plus offset is too small");
			}

			if (array is TItem[])
			{
				CopyTo((TItem[])array, index);
			}
			else
			{
				var arrayItemType = array.GetType().GetElementType();
				var thisType = typeof(TItem);
				if (!arrayItemType.IsAssignableFrom(thisType) && !thisType.IsAssignableFrom(arrayItemType))
				{
					throw new ArgumentException("Invalid array type");
				}
				var objects = array as object[];
				if (objects == null)
				{
					throw new ArgumentException("Invalid array type");
				}
				var count = Items.Count;
				try
				{
					for (var i = 0; i < count; i++)
					{
						objects[index++] = Items[i];
					}
				}
				catch (ArrayTypeMismatchException)
				{
					throw new ArgumentException("Invalid array type");
				}
			}
		}

		/// <summary>
		/// A TList that is not a non-generic IList reports false here and for IsReadOnly.
		/// </summary>
		bool IList.IsFixedSize
		{
			get
			{
				return Items is IList && ((IList)Items).IsFixedSize;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return Items is ICollection && ((ICollection)Items).IsSynchronized;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return Items is IList && ((IList)Items).IsReadOnly;
			}
		}

		/// <summary>
		/// Reuses the inner collection's SyncRoot when it has one. Otherwise it creates one object,
		/// and CompareExchange keeps the first one published if two threads race.
		/// </summary>
		object ICollection.SyncRoot
		{
			get
			{
				if (_syncRoot == null)
				{
					var c = Items as ICollection;
					if (c != null)
					{
						_syncRoot = c.SyncRoot;
					}
					else
					{
						Interlocked.CompareExchange(ref _syncRoot, new object(), null);
					}
				}
				return _syncRoot;
			}
		}

		#endregion

		#region IEnumerable<TItem> Members

		/// <summary>
		/// The read lock only covers creating the enumerator. With the plain enumerator, the caller
		/// iterates Items after the lock is released.
		/// </summary>
		public IEnumerator<TItem> GetEnumerator()
		{
			IEnumerator<TItem> result;
			using (SyncLock.ReadLock())
			{
				result
					= _useSafeIterator
						? new SafeEnumerator<TItem>(Items, SyncLock)
						: Items.GetEnumerator();
			}
			return result;
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
