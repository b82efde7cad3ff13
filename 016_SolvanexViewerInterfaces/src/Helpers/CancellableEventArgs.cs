/*
 * Event data holding an old value, a new value that handlers may replace, and a cancel flag that
 * stays set once set.
 */
using System;

namespace Solvanex.Viewer.Interfaces.Helpers
{
    public class CancellableEventArgs<T> : EventArgs
    {
        private bool? isCancelled;

        public CancellableEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; set; }

        public bool IsCancelled
        {
            get
            {
                return isCancelled.GetValueOrDefault(false);
            }
            set
            {
                // Assigning false never clears the flag, so a later handler in the same invocation
                // cannot undo an earlier handler's cancel.
                if (value && !isCancelled.HasValue)
                {
                    isCancelled = true;
                }
            }
        }
    }
}
