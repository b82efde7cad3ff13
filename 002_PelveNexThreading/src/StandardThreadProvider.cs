/*
 * Runs each worker loop on a new dedicated thread with the configured priority; IdleTimout, 200 ms
 * unless given, is how long a worker waits for an item before it exits.
 */
using System;
using System.Threading;

namespace PelveNex.Threading
{
    public class StandardThreadProvider : IThreadProvider
    {
        private readonly ThreadPriority priority;
        private readonly uint idleTimeout;

        public StandardThreadProvider(ThreadPriority priority = ThreadPriority.Normal, uint idleTimeoutMs = 200)
        {
            this.priority = priority;
            idleTimeout = idleTimeoutMs;
        }

        public uint IdleTimout
        {
            get { return idleTimeout; }
        }

        public void GetExecutionContext(Action action)
        {
            new Thread(obj => action())
            {
                Priority = priority,
                Name = "StandardThreadProvider"
            }.Start();
        }
    }
}
