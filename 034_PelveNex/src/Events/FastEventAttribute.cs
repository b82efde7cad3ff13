/*
 * A PostSharp event aspect that subscribes the underlying event once per owner instance and keeps
 * its own per-instance list of handlers with subscription counts. OnAddHandler and OnRemoveHandler
 * update that list under a lock on delegates. They hook the real event on the first subscription
 * and unhook it when the last one goes. When the event fires, OnInvokeHandler copies the owner's
 * list and calls each handler as many times as it was added. Owners are keyed by WeakReference
 * through a comparer that matches on the referenced object.
 */
using PostSharp.Aspects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PelveNex.Events
{
    [Serializable]
    public sealed class FastEventAttribute : EventInterceptionAspect
    {
        readonly Dictionary<WeakReference, Dictionary<int, EventData>> delegates = new Dictionary<WeakReference, Dictionary<int, EventData>>(new WeakReferenceComparer());

        /// <summary>
        /// The handler that subscribed the real event for each owner instance.
        /// </summary>
        readonly Dictionary<WeakReference, Delegate> subscribedHandlers = new Dictionary<WeakReference, Delegate>(new WeakReferenceComparer());

        [DebuggerDisplay(
            "Handler={Handler,nq} / Count={InvocationCount,nq}",
            Name = "EventData")]
        private class EventData
        {
            public EventData(Delegate handler)
            {
                Handler = handler;
            }

            public Delegate Handler
            {
                get;
                private set;
            }

            public uint InvocationCount
            {
                get;
                set;
            }
        }

        [Serializable]
        private class WeakReferenceComparer : IEqualityComparer<WeakReference>
        {
            public bool Equals(WeakReference x, WeakReference y)
            {
                // A fresh WeakReference is created on every call, so stored entries can be found
                // only by comparing targets by reference, never the wrappers themselves.
                return x.Target == y.Target;
            }

            public int GetHashCode(WeakReference obj)
            {
                object oRef = obj.Target;

                return oRef == null ? 0 : oRef.GetHashCode();
            }
        }


        public override void OnAddHandler(EventInterceptionArgs args)
        {
            int hash = GenerateHashCode(args.Handler);
            WeakReference instance = new WeakReference(args.Instance);
            lock (delegates)
            {
                Dictionary<int, EventData> listeners;

                if (!delegates.TryGetValue(instance, out listeners))
                {
                    listeners = new Dictionary<int, EventData>();
                    delegates.Add(instance, listeners);

                    // Only the first handler for an instance is attached to the real event. It is
                    // stored so that this same delegate can be detached later, whichever handler
                    // is removed last.
                    args.AddHandler(args.Handler);
                    subscribedHandlers[instance] = args.Handler;
                }

                EventData data;
                hash = FindKey(listeners, args.Handler, hash);

                if (!listeners.TryGetValue(hash, out data))
                {
                    data = new EventData(args.Handler);
                    listeners.Add(hash, data);
                }

                // Adding a handler that is already listed only increments its count, so a delegate
                // added twice runs twice per invocation.
                data.InvocationCount++;
            }
        }

        public override void OnRemoveHandler(EventInterceptionArgs args)
        {
            int hash = GenerateHashCode(args.Handler);
            WeakReference instance = new WeakReference(args.Instance);
            lock (delegates)
            {
                Dictionary<int, EventData> listeners;

                if (delegates.TryGetValue(instance, out listeners))
                {
                    EventData data;
                    hash = FindKey(listeners, args.Handler, hash);
                    if (listeners.TryGetValue(hash, out data))
                    {
                        if (data.InvocationCount == 1)
                        {
                            listeners.Remove(hash);
                        }
                        else
                        {
                            data.InvocationCount--;
                        }

                        if (listeners.Count == 0)
                        {
                            delegates.Remove(instance);
                            // Detaches the delegate actually attached in OnAddHandler, which need
                            // not equal the one being removed now.
                            args.RemoveHandler(subscribedHandlers[instance]);
                            subscribedHandlers.Remove(instance);
                        }
                    }
                }
            }
        }

        public override void OnInvokeHandler(EventInterceptionArgs args)
        {
            object[] arguments = args.Arguments.ToArray();
            WeakReference instance = new WeakReference(args.Instance);
            Dictionary<int, EventData> listeners;
            lock (delegates)
            {
                Dictionary<int, EventData> privListeners;
                if (delegates.TryGetValue(instance, out privListeners))
                {
                    // The list is copied under the lock and invoked outside it. Handlers can then
                    // subscribe or unsubscribe during the call without changing the collection
                    // being enumerated or contending for the lock.
                    listeners = new Dictionary<int, EventData>(privListeners);
                }
                else
                {
                    return;
                }
            }

            foreach (EventData data in listeners.Values)
            {
                for (int i = 0; i < data.InvocationCount; i++)
                {
                    data.Handler.DynamicInvoke(arguments);
                }
            }
        }


        /// <summary>
        /// Returns the key of an entry whose handler equals this delegate. Otherwise it probes
        /// upward from hash to the first free key, wrapping on overflow. For example, if key 10 is
        /// held by another handler and 11 is free, a new handler hashing to 10 gets 11.
        /// </summary>
        private static int FindKey(Dictionary<int, EventData> listeners, Delegate handler, int hash)
        {
            foreach (KeyValuePair<int, EventData> pair in listeners)
            {
                if (pair.Value.Handler.Equals(handler))
                {
                    return pair.Key;
                }
            }

            while (listeners.ContainsKey(hash))
            {
                hash = unchecked(hash + 1);
            }

            return hash;
        }

        private int GenerateHashCode(Delegate handler)
        {
            return CombineHashCodes(handler.GetHashCode(), handler.Method.GetHashCode(), handler.Target == null ? 0 : handler.Target.GetHashCode());
        }

        private int CombineHashCodes(int hash1, int hash2, int hash3)
        {
            return CombineHashCodes(CombineHashCodes(hash1, hash2), hash3);
        }

        private int CombineHashCodes(int hash1, int hash2)
        {
            // Multiplies hash1 by 33 through shift-and-add, then XORs in hash2. For example, hash1
            // = 1 and hash2 = 2 give (32 + 1) ^ 2 = 35. Combining 35 with a null target's 0 then
            // gives 35 * 33 = 1155.
            return ((hash1 << 5) + hash1) ^ hash2;
        }
    }
}
