using System;
using System.Threading;

namespace PelveNex.Threading
{
	public abstract partial class BackgroundQueueBase<TItem>
	{
		#region Fields
		// globalQueueId, threadProvider, threadController, the counters and the constructor are built
		// once, in BackgroundQueueBase.cs (its thread controller keeps the counts and the maximum).
		//private static int globalQueueId;
		protected readonly int QueueId;
		//private readonly IThreadProvider threadProvider;
		//private readonly ThreadController threadController;
		//private readonly uint maxConcurrentThreads;
		///// <summary>
		///// Derived queues update these counters; readers get the raw field with no lock, so writers
		///// should use Interlocked to keep them exact.
		///// </summary>
		//protected int InProcessJobCount;
		//protected int InProcessOrAwaitingJobCount;
		#endregion

		#region Ctor
		//protected BackgroundQueueBase(IThreadProvider threadProvider, uint maxConcurrentThreads)
		//{
		//	if (threadProvider == null)
		//	{
		//		throw new ArgumentNullException("threadProvider");
		//	}

		//	this.QueueId = GetQueueId();
		//	this.threadProvider = threadProvider;
		//	// The controller is handed this.ProcessQueue while the constructor still runs, so
		//	// ProcessQueue must not rely on fields a derived constructor has yet to set.
		//	this.threadController = new ThreadController(this, this.ProcessQueue);
		//	this.maxConcurrentThreads = maxConcurrentThreads;
		//}
		#endregion

		#region Properties

		public int InProcessJobs
		{
			get
			{
				return this.threadController.JobsInProcess;
			}
		}

		public int InProcessOrAwaitingJobs
		{
			get
			{
				return this.threadController.JobsInProcessOrAwaiting;
			}
		}

		//public uint MaxConcurrentThreads
		//{
		//	get
		//	{
		//		return this.maxConcurrentThreads;
		//	}
		//}

		internal ThreadController ThreadController
		{
			get
			{
				return (ThreadController)this.threadController;
			}
		}

		protected internal IThreadProvider ThreadProvider
		{
			get
			{
				return this.threadProvider;
			}
		}

		#endregion

		#region Methods
		private static int GetQueueId()
		{
			// Interlocked.Increment keeps ids unique when queues are built on several threads at
			// once, so the first queue gets 1, the second 2, and so on.
			return Interlocked.Increment(ref globalQueueId);
		}
		#endregion

		//protected abstract void ProcessQueue();
	}
}
