/*
 * Helpers that invoke the change delegates only when subscribers exist. They build the event data
 * from the old and new values and pass it to every subscriber. In the cancellable form, an
 * accepted replacement value is written back through ref.
 */
using System;

namespace Solvanex.Viewer.Interfaces.Helpers
{
    public static class Extensions
    {
        public static void Raise(this ValueChangedHandler handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        public static void Raise<T>(this ValueChangedHandler<T> handler, T oldValue, T newValue)
        {
            if (handler != null)
            {
                var args = new EventArgs<T> { OldValue = oldValue, NewValue = newValue };
                handler(args);
            }
        }

        public static bool Raise<T>(this CancellableValueChangedHandler<T> handler, T oldValue, ref T newValue)
        {
            if (handler != null)
            {
                var args = new CancellableEventArgs<T>(oldValue, newValue);
                handler(args);

#pragma warning disable 253
                // Every handler has already run, so newValue takes the final NewValue only when
                // none of them cancelled; after a cancel it keeps the caller's proposed value and
                // the method returns true.
                if (!args.IsCancelled)
                {
                    newValue = args.NewValue;
                }
#pragma warning restore 253

                return args.IsCancelled;
            }

            // With no subscribers nothing can cancel, and newValue stays as passed.
            return false;
        }

        public static void Forward<T>(this ValueChangedHandler<T> handler, EventArgs<T> args)
        {
            if (handler != null)
            {
                handler(args);
            }
        }
    }
}
