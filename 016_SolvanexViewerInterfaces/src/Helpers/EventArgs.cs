/*
 * Generic event data pairing an old and a new value, with value equality: two instances are equal
 * when both their old values and their new values match.
 */
using System;

namespace Solvanex.Viewer.Interfaces.Helpers
{
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// The parameterless constructor lets callers fill both properties with an object
        /// initializer, as Extensions.Raise does.
        /// </summary>
        public EventArgs()
        {
        }

        public EventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; set; }

        public T NewValue { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as EventArgs<T>;

            if (other == null)
                return false;

            bool condition1 = false;

            // A null value equals only a null on the other side; otherwise T's own Equals decides,
            // which means reference equality for classes that do not override it.
            if (OldValue == null)
            {
                if (other.OldValue != null)
                    return false;

                condition1 = true;
            }
            else
            {
                condition1 = OldValue.Equals(other.OldValue);
            }

            bool condition2 = false;

            if (NewValue == null)
            {
                if (other.NewValue != null)
                    return false;

                condition2 = true;
            }
            else
            {
                condition2 = NewValue.Equals(other.NewValue);
            }

            return condition1 && condition2;
        }

        public override int GetHashCode()
        {
            // Tuple combines both hashes and accepts nulls, so instances that compare equal also
            // get the same hash.
            return new Tuple<T, T>(OldValue, NewValue).GetHashCode();
        }
    }
}
