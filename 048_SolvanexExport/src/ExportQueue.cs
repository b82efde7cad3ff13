/*
 * Keeps a shared list of export jobs, passes each newly added job to a prioritized background
 * queue that runs it through ExecuteJob, and merges every job's progression into one combined
 * progression. Changes to the job list and to the combined progression are made under syncLock.
 * The combined progression is reset when a job is added to an idle queue, or when the queue
 * empties without errors, so it covers only the current batch. NumberOfExportChanged is raised
 * when a job is added or removed and after each work item runs, and a job is disposed once the
 * background queue reports it finished or cancelled.
 */
namespace Solvanex.Export
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.Linq;

	using Solvanex.Export.Common.Progression;
	using Solvanex.Export.Interfaces.Job;
	using Solvanex.Export.Interfaces.Queue;

	using LandeZa.OpticsPro.Interfaces;
	using LandeZa.OpticsPro.Interfaces.Progression;

	using PelveNex.DataBinding.Base;
	using PelveNex.Extensibility;
	using PelveNex.Extensions;
	using PelveNex.Threading;

	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ExportQueue : IExportQueue, IExportQueueStatistics
	{
		#region Private fields

		private readonly object syncLock;

		/// <summary>
		/// Statuses that count as done for Clear and DoneExportsCount.
		/// </summary>
		private readonly ProgressionStatus[] doneStates =
		{
			ProgressionStatus.Finished,
			ProgressionStatus.Error,
			ProgressionStatus.Cancelled,
			ProgressionStatus.Error
		};

		/// <summary>
		/// Every job added and not yet removed, including finished ones; unlike jobQueue, which
		/// only holds work still to run.
		/// </summary>
		private readonly SafeList<IExportJob> allJobs;

		private readonly IPrioritizedBackgroundQueue<IExportJob> jobQueue;

		/// <summary>
		/// Combines the progressions of the jobs added since the last reset.
		/// </summary>
		private readonly MultipleDynamicProgression dynamicProgression;

		#endregion Private fields

		#region Constructors

		/// <summary>
		/// Jobs run one at a time on a pool thread, in the order they were enqueued; the overall
		/// progress starts empty.
		/// </summary>
		public ExportQueue()
		{
			this.syncLock = new object();
			this.allJobs = new SafeList<IExportJob>();
			this.dynamicProgression = new MultipleDynamicProgression();
			this.jobQueue = new PrioritizedBackgroundQueue<IExportJob>(this.ExecuteJob, new ThreadPoolThreadProvider());

			// Handlers stay attached until Dispose detaches them.
			this.RegisterEvents();
		}

		#endregion Constructors

		#region Public methods and operators

		public void Dispose()
		{
			lock (this.syncLock)
			{
				// Handlers are detached first, so queue events raised by the cancellations below
				// do not reach WorkItemTerminated; the loop cancels and disposes each job itself.
				this.UnregisterEvents();

				// Snapshot taken before Clear so the jobs can still be reached for disposal.
				IExportJob[] jobs = this.allJobs.ToArray();

				this.allJobs.Clear();
				this.dynamicProgression.Clear();

				this.jobQueue.CancelAll();

				// Dispose jobs
				foreach (IExportJob job in jobs)
				{
					job.Cancel();
					job.Dispose();
				}

				this.jobQueue.Dispose();
			}
		}

		public void EnqueueJob(IExportJob exportJob)
		{
			if (exportJob == null)
			{
				throw new ArgumentNullException("exportJob");
			}

			// A job already in the list is ignored, so it is queued only once.
			if (this.AddJob(exportJob))
			{
				this.jobQueue.AddWorkItem(exportJob);
			}
		}

		public void DequeueJob(IExportJob exportJob)
		{
			if (exportJob == null)
			{
				throw new ArgumentNullException("exportJob");
			}

			// Only drops the job from the list and the combined progression; it does not cancel
			// it.
			this.RemoveJob(exportJob);
		}

		public void CancelJob(IExportJob exportJob)
		{
			if (exportJob == null)
			{
				throw new ArgumentNullException("exportJob");
			}

			// Jobs unknown to this queue are ignored, and cancellation goes through the background
			// queue.
			if (this.allJobs.Contains(exportJob))
			{
				this.jobQueue.Cancel(exportJob);
			}
		}

		public void CancelAll()
		{
			lock (this.syncLock)
			{
				// Running jobs are cancelled first, then every listed job, then the background
				// queue's work items; jobs stay in allJobs, so TotalExportsCount still includes
				// them.
				this.allJobs.Where(job => job.Progression.Status == ProgressionStatus.Running).ForEach(job => job.Cancel());
				this.allJobs.ForEach(job => job.Cancel());
				this.jobQueue.CancelAll();
			}
		}

		public void Clear()
		{
			// ToArray takes a snapshot because RemoveJob changes allJobs; pending and running jobs
			// are kept.
			foreach (IExportJob exportJob in this.allJobs.Where(this.IsJobDone).ToArray())
			{
				this.RemoveJob(exportJob);
			}
		}

		#endregion Public methods and operators

		#region Public events

		/// <summary>
		/// Raised when the number of export changed.
		/// </summary>
		public event Action NumberOfExportChanged;

		#endregion Public events

		#region Properties

		public uint TotalExportsCount
		{
			get
			{
				return (uint)this.allJobs.Count;
			}
		}

		public uint DoneExportsCount
		{
			get
			{
				return (uint)this.allJobs.Count(this.IsJobDone);
			}
		}

		public uint ProcessingErrorsCount
		{
			get
			{
				// An AggregateException with 3 inner exceptions yields 3, any other exception
				// counts as 1, and no error yields 0.
				if (this.dynamicProgression.Error != null)
				{
					AggregateException aggregateError = this.dynamicProgression.Error as AggregateException;

					if (aggregateError != null)
					{
						return (uint)aggregateError.InnerExceptions.Count;
					}

					return 1;
				}

				return 0;
			}
		}

		public IProgression Progress
		{
			get
			{
				return this.dynamicProgression;
			}
		}

		/// <summary>
		/// Gets the list of all jobs.
		/// </summary>
		/// <value>The jobs.</value>
		public IEnumerable<IExportJob> ExportJobs
		{
			get
			{
				return this.allJobs;
			}
		}

		public IEnumerable<IProgression> ExportProgressions
		{
			get
			{
				// Copied to an array so callers do not enumerate the live list.
				return this.allJobs.Select(j => j.Progression).ToArray();
			}
		}

		#endregion Properties

		#region Methods

		private bool AddJob(IExportJob exportJob)
		{
			lock (this.syncLock)
			{
				if (this.allJobs.Contains(exportJob))
				{
					return false;
				}

				// Reinit progression when adding a new job to the queue
				if (this.jobQueue.JobsInProcessOrAwaiting == 0)
				{
					this.dynamicProgression.Clear();
				}

				this.allJobs.Add(exportJob);
				this.dynamicProgression.Add(exportJob.Progression);
				this.RaiseNumberOfExportChanged();

				return true;
			}
		}

		private void RemoveJob(IExportJob exportJob)
		{
			lock (this.syncLock)
			{
				// If allJobs does not contain exportJob, there's noting to do
				if (this.allJobs.Contains(exportJob) && this.allJobs.Remove(exportJob))
				{
					this.dynamicProgression.Remove(exportJob.Progression);
					this.RaiseNumberOfExportChanged();
				}
			}
		}

		private void ExecuteJob(IWorkItem<IExportJob> workItem)
		{
			bool execute;

			lock (this.syncLock)
			{
				// Read under syncLock so it cannot interleave with CancelAll or Dispose, which
				// cancel under the same lock.
				execute = !workItem.IsCancelled;
			}

			if (execute)
			{
				workItem.Item.Execute();
			}

			// Raised even when the job was skipped, so listeners re-read counts after the status
			// changes.
			this.RaiseNumberOfExportChanged();
		}

		private bool IsJobDone(IExportJob exportJob)
		{
			return this.doneStates.Contains(exportJob.Progression.Status);
		}

		private bool ProgressionHasErrors(IProgression progression)
		{
			return (progression.Status == ProgressionStatus.Error) || (progression.Error != null);
		}

		/// <summary>
		/// The job stays in allJobs after disposal until it is removed.
		/// </summary>
		private void WorkItemTerminated(object sender, IExportJob job)
		{
			job.Dispose();
		}

		private void RegisterEvents()
		{
			this.jobQueue.QueueEmptied += this.OnQueueEmptied;
			this.jobQueue.WorkItemFinished += this.WorkItemTerminated;
			this.jobQueue.WorkItemCancelled += this.WorkItemTerminated;
		}

		private void UnregisterEvents()
		{
			this.jobQueue.QueueEmptied -= this.OnQueueEmptied;
			this.jobQueue.WorkItemFinished -= this.WorkItemTerminated;
			this.jobQueue.WorkItemCancelled -= this.WorkItemTerminated;
		}

		private void OnQueueEmptied(object sender)
		{
			// With errors the progression is kept so ProcessingErrorsCount still reports them;
			// AddJob clears it once the queue is idle again.
			if (!this.ProgressionHasErrors(this.dynamicProgression))
			{
				this.dynamicProgression.Clear();
			}
		}

		/// <summary>
		/// Raises the <see cref="NumberOfExportChanged"/> event.
		/// </summary>
		private void RaiseNumberOfExportChanged()
		{
			// A local copy keeps the null check and the call on the same delegate if a handler
			// unsubscribes meanwhile.
			Action handler = this.NumberOfExportChanged;
			if (handler != null)
			{
				handler();
			}
		}

		#endregion Methods
	}
}
