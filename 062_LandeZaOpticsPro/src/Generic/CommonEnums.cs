using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Threading;

namespace LandeZa.OpticsPro.Generic
{
    /// <summary>
    /// Wraps an enum value so it can be bound with a localized label; T is expected to be an enum
    /// type.
    /// </summary>
    public class EnumClass<T>
    {
        private T aValue;
        public T Value
        {
            get { return aValue; }
            set { aValue = value; }
        }

        public string Content
        {
            get
            {
                return ToString();
            }
        }

        public override string ToString()
        {
            // The label is looked up in resources using the enum name as key; a missing or empty
            // entry falls back to the name itself.
            string content = LandeZa.OpticsPro.Properties.Resources.ResourceManager.GetString(aValue.ToString());

            if (content == null || content.Length == 0)
                content = aValue.ToString();

            return content;
        }

        static ObservableCollection<EnumClass<T>> items;

        /// <summary>
        /// Built lazily once per closed type T and shared after that; items follow Enum.GetValues
        /// order.
        /// </summary>
        public static ObservableCollection<EnumClass<T>> Items
        {
            get
            {
                if (items == null)
                {
                    EnumClass<T> enumClass;
                    items = new ObservableCollection<EnumClass<T>>();
                    foreach (T enumValue in Enum.GetValues(typeof(T)))
                    {
                        enumClass = new EnumClass<T>();
                        enumClass.Value = enumValue;
                        items.Add(enumClass);
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// Returns the shared wrapper for t from Items, or null if no value equals it, so
        /// selections match by reference.
        /// </summary>
        public static EnumClass<T> Reference(T t)
        {
            EnumClass<T> result = null;

            foreach (EnumClass<T> cl in EnumClass<T>.Items)
            {
                if (cl.Value.Equals(t))
                {
                    result = cl;
                    break;
                }
            }
            return result;

        }
    }

    /// <summary>
    /// A thread safe observable collection.
    /// It has to be instantiated in the "host" (application) thread to get the correct Dispatcher
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        #region Private Fields
        private Dispatcher _dispatcher;
        private ReaderWriterLock _lock;
        #endregion

        #region Ctors
        public ThreadSafeObservableCollection()
        {
            // The dispatcher is taken from the constructing thread, which is why creation must
            // happen on the UI thread.
            Init();
        }

        public ThreadSafeObservableCollection(List<T> list)
            : base(list)
        {
            Init();
        }
        #endregion

        #region Protected Methods
        protected override void InsertItem(int index, T item)
        {
            // If you change the Dispatcher.Invoke stuff here, you likely need to change it everywhere
            object[] param = { index, item };

            if (_dispatcher.CheckAccess())
            {
                // Protection against nasty edge conditions
                if (index > Count)
                {
                    return;
                }

                // Get a lock
                // -1 means wait infinitely
                // Keep the cookie (our key to the lock) for when we want to unlock
                var lockCookie = _lock.UpgradeToWriterLock(-1);
                base.InsertItem(index, item);
                // Unlock
                _lock.DowngradeFromWriterLock(ref lockCookie);
                // Everything worked.
                return;
            }
            else
            {
                // Invoke blocks the calling thread until the UI thread has done the insert.
                _dispatcher.Invoke(DispatcherPriority.Normal, new SendOrPostCallback(o =>
                {
                    InsertItemDelegate(param);
                }
                    ), param);
                return;
            }
        }

        /// <summary>
        /// Re-enters InsertItem on the dispatcher thread, where the access check passes and the
        /// guarded path runs.
        /// </summary>
        private void InsertItemDelegate(object[] o)
        {
            if (_dispatcher.CheckAccess())
            {
                InsertItem((int)o[0], (T)o[1]);
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new SendOrPostCallback(_ => { InsertItemDelegate(o); }));
            }
        }

        protected override void SetItem(int index, T item)
        {
            // If you change the Dispatcher.Invoke stuff here, you likely need to change it everywhere
            object[] param = { index, item };

            if (_dispatcher.CheckAccess())
            {
                // Bail on out of bounds
                if (index < 0 || index > Count)
                {
                    return;
                }
                // Get a lock
                // -1 means wait infinitely
                // Keep the cookie (our key to the lock) for when we want to unlock
                LockCookie lockCookie = _lock.UpgradeToWriterLock(-1);
                base.SetItem(index, item);
                // Unlock
                _lock.DowngradeFromWriterLock(ref lockCookie);
                // Everything worked
                return;
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new SendOrPostCallback(o => { SetItemDelegate(param); }), param);
                return;
            }
        }

        private void SetItemDelegate(object[] o)
        {
            if (_dispatcher.CheckAccess())
            {
                SetItem((int)o[0], (T)o[1]);
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new SendOrPostCallback(_ => { SetItemDelegate(o); }));
            }
        }

        /// <summary>
        /// Clearing off-thread is queued at DataBind priority, unlike the other changes, which use
        /// Normal.
        /// </summary>
        protected override void ClearItems()
        {
            // If you change the Dispatcher.Invoke stuff here, you likely need to change it everywhere
            if (_dispatcher.CheckAccess())
            {
                // Get a lock
                // -1 means wait infinitely
                // Keep the cookie (our key to the lock) for when we want to unlock
                var lockCookie = _lock.UpgradeToWriterLock(-1);
                base.ClearItems();
                // Unlock
                _lock.DowngradeFromWriterLock(ref lockCookie);
                // Everything worked
                return;
            }
            else
            {
                object[] o = { };
                _dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback(_ => { ClearItemsDelegate(o); }), o);
                return;
            }
        }

        private void ClearItemsDelegate(object[] o)
        {
            if (_dispatcher.CheckAccess())
            {
                ClearItems();
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new SendOrPostCallback(_ => { ClearItemsDelegate(o); }));
            }
        }

        protected override void RemoveItem(int index)
        {
            // If you change the Dispatcher.Invoke stuff here, you likely need to change it everywhere
            object[] param = { index };

            if (_dispatcher.CheckAccess())
            {
                // Bail on out-of-bounds
                if (index < 0 || index > Count)
                {
                    return;
                }
                // Get a lock
                // -1 means wait infinitely
                // Keep the cookie (our key to the lock) for when we want to unlock
                LockCookie lockCookie = _lock.UpgradeToWriterLock(-1); 
                base.RemoveItem(index);
                // Unlock
                _lock.DowngradeFromWriterLock(ref lockCookie);
                // Everything worked
                return;
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new SendOrPostCallback(o => { RemoveItemDelegate(param); }), param);
                return;
            }
        }

        private void RemoveItemDelegate(object[] o)
        {
            if (_dispatcher.CheckAccess())
            {
                RemoveItem((int)o[0]);
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.Normal, new SendOrPostCallback(_ => { RemoveItemDelegate(o); }));
            }
        }
        #endregion

        #region Private Methods
        private void Init()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
            _lock = new ReaderWriterLock();
        }
        #endregion
    }
}
