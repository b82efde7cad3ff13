using System;
using System.Threading;

using PelveNex.Logger.Extension;

namespace PelveNex.Threading
{
    /// <summary>
    /// Starts worker threads on demand, never more than maxConcurrentThreads and never more than
    /// the number of outstanding jobs.
    /// </summary>
    internal class ThreadController : IThreadController
    {
        private readonly IThreadProvider threadProvider;
        private readonly ReaderWriterLockSlim readerWriterLock;
        private readonly Action processAction;
        private readonly uint maxConcurrentThreads;

        private int currentConcurrentThread;
        private int jobsInProcessCount;
        private int jobsInProcessOrAwaitingCount;

        private static int currentId;
        private int controllerId;

        public uint MaxConcurrentThreads
        {
            get { return maxConcurrentThreads; }
        }

        public int ConcurrentThreads
        {
            get { return currentConcurrentThread; }
        }

        public int JobsInProcess
        {
            get { return jobsInProcessCount; }
        }

        public int JobsInProcessOrAwaiting
        {
            get { return jobsInProcessOrAwaitingCount; }
        }

        internal ThreadController(IThreadProvider threadProvider, Action processAction, uint maxConcurrentThreads)
        {
            if (threadProvider == null)
            {
                throw new ArgumentNullException("threadProvider");
            }

            if (processAction == null)
            {
                throw new ArgumentNullException("processAction");
            }

            if (maxConcurrentThreads <= 0)
            {
                throw new ArgumentOutOfRangeException("maxConcurrentThreads");
            }

            this.threadProvider = threadProvider;
            this.processAction = processAction;
            this.maxConcurrentThreads = maxConcurrentThreads;

            controllerId = GetNewId();

            // Recursion is allowed because UpdateThreadCount holds the upgradeable lock when
            // AddThread takes the write lock.
            readerWriterLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        }

        private int GetNewId()
        {
            return Interlocked.Increment(ref currentId);
        }

        internal void UpdateThreadCount()
        {
            try
            {
                readerWriterLock.EnterUpgradeableReadLock();

                // Example: with max 4, 2 running threads and 5 jobs, one thread is added per call.
                // Each new job triggers one more call, and each exiting thread triggers one too.
                if (currentConcurrentThread < maxConcurrentThreads && jobsInProcessOrAwaitingCount > currentConcurrentThread)
                {
                    AddThread();
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// When the worker loop exits on idle, the thread count is released first. The count is
        /// then checked again, so jobs that arrived during the exit still get a thread.
        /// </summary>
        private void ThreadExecution()
        {
            try
            {
                //execute action -> this should be loop "forever" until no further work is to do
                processAction();
            }
            finally
            {
                //when processing is done, decrement currentConcurrentThread -> this normaly means a thread is idling until there is new work to do (or not, method UpdateThreadCount is responsible for creating new threads)
                ReleaseThread();
            }

            //check if new threads are necessary
            UpdateThreadCount();
        }

        private void AddThread()
        {
            //in order to use Wait the threads has to be started in the lock, which in the intervall between EnterWriteLock and ExitWriteLock the Thread.State is "WaitSleepJoin" hence the we have to take Wait as an atomic action we cannot do any other threading actions in the lock

            try
            {
                readerWriterLock.EnterWriteLock();

                // Checked again under the write lock, because another caller may have added a
                // thread since the upgradeable check.
                if (currentConcurrentThread < maxConcurrentThreads)
                {
                    var threadNumber = Interlocked.Increment(ref currentConcurrentThread);

                    Log.Helper.Threading().Info("Adding thread #{0} to controller #{1}", threadNumber, controllerId);

                    threadProvider.GetExecutionContext(ThreadExecution);
                }
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        private void ReleaseThread()
        {
            try
            {
                readerWriterLock.EnterWriteLock();

                var threadNumber = Interlocked.Decrement(ref currentConcurrentThread);

                Log.Helper.Threading().Info("Releasing thread from controller #{0}", controllerId);

                if (threadNumber == 0)
                {
                    Log.Helper.Threading().Info("Thread controller #{0} is empty", controllerId);
                }
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        public int IncrementJobsInProcessOrAwaiting()
        {
            Interlocked.Increment(ref jobsInProcessOrAwaitingCount);

            UpdateThreadCount();

            // Reads the field again, so the returned value may already include changes from other
            // threads.
            return jobsInProcessOrAwaitingCount;
        }

        public int DecrementJobsInProcessOrAwaiting()
        {
            return Interlocked.Decrement(ref jobsInProcessOrAwaitingCount);
        }

        public int IncrementJobsInProcess()
        {
            return Interlocked.Increment(ref jobsInProcessCount);
        }

        public int DecrementJobsInProcess()
        {
            return Interlocked.Decrement(ref jobsInProcessCount);
        }
    }
}
