using System;

namespace PelveNex.DataBinding.Extensions
{
    /// <summary>
    /// Raises an event delegate only when it has subscribers.
    /// </summary>
    public static class EventExtension
    {
        public static void Raise(this Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        public static void Raise<T>(this Action<T> handler, T arg)
        {
            if (handler != null)
            {
                handler(arg);
            }
        }
    }
}
