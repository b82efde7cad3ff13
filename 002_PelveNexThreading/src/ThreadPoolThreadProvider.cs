/*
 * Runs each worker loop as a thread-pool work item, with a fixed 200 ms idle wait before an empty
 * worker exits.
 */
using System;
using System.Threading;

namespace PelveNex.Threading
{
    public class ThreadPoolThreadProvider : IThreadProvider
    {
        private const uint TimeoutMs = 200;

        public uint IdleTimout
        {
            get { return TimeoutMs; }
        }

        public void GetExecutionContext(Action action)
        {
            ThreadPool.QueueUserWorkItem(state => action());
        }
    }
}
