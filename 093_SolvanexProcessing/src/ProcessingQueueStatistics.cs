/*
 * Keeps live statistics for the processing queue, counting only items of type TProcessingItem.
 * Events from the processing service's list add or remove tracked items. Each item's status events
 * move the to-process, processed, error and total counters. Service start and stop events drive a
 * one-second timer that recomputes the elapsed time, the remaining time and the global progress
 * percentage. Every public property raises StatisticsChanged only when its value actually changes.
 * The item list and the timing computation share one lock.
 */
namespace Solvanex.Processing
{
	using System;
	using System.ComponentModel.Composition;
	using System.Linq;
	using System.Collections.Generic;

	using System.Timers;

	using LandeZa.OpticsPro.Interfaces.Processing;

	using PelveNex.Logger.Extension;
    using PelveNex.Extensibility;
    using PelveNex.DataBinding.Extensions;

    /// <summary>
    /// NonShared creation policy makes MEF build a separate instance for each import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProcessingQueueStatistics<TProcessingItem> : IProcessingQueueStatistics
        where TProcessingItem : IProcessingItem
	{
		private const int TimerDelay = 1000;
		private const int CompleteProgress = 100;

		private readonly IProcessingServiceStatistics processingStatistics;
		private readonly Timer elapsedTimer;

		private readonly List<IProcessingItem> items = new List<IProcessingItem>();
		private readonly Object lockList = new Object();

		/// <summary>
		/// The parameterless form gets both dependencies from the service locator.
		/// </summary>
		public ProcessingQueueStatistics() : this (
            Services.Helper.ServiceLocator().GetModule<IProcessingService>(), 
            Services.Helper.ServiceLocator().GetModule<IProcessingServiceStatistics>())
		{
		}

		internal ProcessingQueueStatistics(IProcessingService processingService, IProcessingServiceStatistics processingStatistics)
		{
			if (processingService == null) {
				throw new ArgumentNullException("processingService");
			}
			
			if (processingStatistics == null) {
				throw new ArgumentNullException("processingStatistics");
			}

			// Bind to the processingService
			processingService.StatusChanged += ProcessingServiceStatusChanged;
			// List events keep the tracked items in step with the service.
			processingService.ProcessingListChanged += ProcessingServiceListChanged;
		
			this.processingStatistics = processingStatistics;

			// AutoReset is off, so the timer fires once per Start. ComputeStatistics restarts it
			// at the end of its pass, so a new tick is never scheduled before the previous
			// computation finishes. Elapsed runs on a thread-pool thread, so StatisticsChanged can
			// be raised off the UI thread.
			elapsedTimer = new Timer(TimerDelay);
			elapsedTimer.AutoReset = false;
			elapsedTimer.Elapsed += (sender, e) => ComputeStatistics();
		}

		public event Action StatisticsChanged;
        
		#region Properties
		private uint itemsToProcessCount;
		public uint ItemsToProcessCount
		{
			get { return itemsToProcessCount; }
			private set {
				if (itemsToProcessCount != value) {
					itemsToProcessCount = value;
					StatisticsChanged.Raise();
				}
			}
		}

		private uint itemsProcessedCount;
		public uint ItemsProcessedCount
		{
			get { return itemsProcessedCount; }
			private set {
				if (itemsProcessedCount != value) {
					itemsProcessedCount = value;
					StatisticsChanged.Raise();
				}
			}
		}

		private uint itemsProcessedWithErrorCount;
		public uint ItemsProcessedWithErrorCount
		{
			get { return itemsProcessedWithErrorCount; }
			private set {
				if (itemsProcessedWithErrorCount != value) {
					itemsProcessedWithErrorCount = value;
					StatisticsChanged.Raise();
				}
			}
		}

		private uint itemsCount;
		public uint ItemsCount
		{
			get { return itemsCount; }
			private set {
				if (itemsCount != value) {
					itemsCount = value;
					StatisticsChanged.Raise();
				}
			}
		}

		private TimeSpan elapsedDuration;
		public TimeSpan ElapsedDuration
		{
			get { return elapsedDuration; }
			private set {
				if (elapsedDuration != value) {
					elapsedDuration = value;
					StatisticsChanged.Raise();
				}
			}
		}

		private TimeSpan remaingDuration;
		public TimeSpan RemainingDuration
		{
			get { return remaingDuration; }
			private set {
				if (remaingDuration != value) {
					remaingDuration = value;
					StatisticsChanged.Raise();
				}
			}
		}

		/// <summary>
		/// Null means no run is being timed. It is set on the first ComputeStatistics pass and
		/// cleared by StopProgression.
		/// </summary>
		private DateTime? startDate;

		private int globalProgression;
		public int GlobalProgression
		{
			get { return globalProgression; }
			private set {
				if (globalProgression != value) {
					globalProgression = value;
					StatisticsChanged.Raise();
				}
			}
		}
		#endregion

		#region ProcessingService event handling
		/// <summary>
		/// Any action other than Added, Cleared or Removed is ignored.
		/// </summary>
		private void ProcessingServiceListChanged(ListChangedAction action, IEnumerable<IProcessingItem> processingItems)
		{
			switch(action)
			{
				case ListChangedAction.Added:
					ProcessingServiceListAdded(processingItems);
					break;

				case ListChangedAction.Cleared:
					ProcessingServiceListCleared();
					break;

				case ListChangedAction.Removed:
					ProcessingServiceListRemoved(processingItems);
					break;
			}
		}

		/// <summary>
		/// Only ItemsCount grows here. ItemsToProcessCount is raised later, when the item reports
		/// the Awaiting status.
		/// </summary>
		private void ProcessingServiceListAdded(IEnumerable<IProcessingItem> processingItems)
		{
            lock (lockList)
            {
                foreach (var processingItem in processingItems.OfType<TProcessingItem>())
                {
                    items.Add(processingItem);
                    ItemsCount++;
                    processingItem.ProcessingItemStatusChanged += ProcessingItemStatusChanged;
                }
            }
		}

		/// <summary>
		/// The counters are reset outside the lock. ElapsedDuration, RemainingDuration and
		/// GlobalProgression keep their last values.
		/// </summary>
		private void ProcessingServiceListCleared()
		{
            lock (lockList)
            {
                items.Clear();
            }
			ItemsCount = 0;
			ItemsProcessedCount = 0;
			ItemsProcessedWithErrorCount = 0;
			ItemsToProcessCount = 0;
		}

		/// <summary>
		/// Counters are decremented according to each item's current status. Items that are
		/// InProcess, Cancelled or in any other status are only dropped from the list, since
		/// Cancelled items already left ItemsCount in ProcessingItemStatusChanged. If the same item
		/// appears twice in the input, the second Contains check fails after the first removal, so
		/// it is counted once.
		/// </summary>
		private void ProcessingServiceListRemoved(IEnumerable<IProcessingItem> processingItems)
		{
			lock (lockList)
			{
				var supportedItems = processingItems.OfType<TProcessingItem>().
					Where(processingItem => items.Contains(processingItem));

				foreach(var processingItem in supportedItems)
				{
					switch(processingItem.Status)
					{
						case ProcessingItemStatus.Error:
							ItemsProcessedWithErrorCount--;
							ItemsCount--;
							break;

						case ProcessingItemStatus.Processed:
							ItemsProcessedCount--;
							ItemsCount--;
							break;

						case ProcessingItemStatus.Awaiting:
							ItemsToProcessCount--;
							ItemsCount--;
							break;
					}
					items.Remove(processingItem);
				}
			}
		}

		/// <summary>
		/// Processed, Error and Cancelled are final here: the handler unsubscribes, so later status
		/// changes of that item are ignored. Cancelled also removes the item from ItemsCount, while
		/// Processed and Error keep it in the total.
		/// </summary>
		private void ProcessingItemStatusChanged(IProcessingItem sender, ProcessingItemStatus status)
		{
            if (!(sender is TProcessingItem)) return;

			switch(status)
			{
				case ProcessingItemStatus.Awaiting:
					ItemsToProcessCount++;
					break;

				case ProcessingItemStatus.InProcess:
					elapsedTimer.Start();
					break;

				case ProcessingItemStatus.Processed:
					// The item's duration is recorded before the counters move, so that later
					// remaining-time estimates can use it.
					processingStatistics.UpdateLastDuration(sender);
					sender.ProcessingItemStatusChanged -= ProcessingItemStatusChanged;
					ItemsProcessedCount++;
					ItemsToProcessCount--;
					break;

				case ProcessingItemStatus.Error:
					sender.ProcessingItemStatusChanged -= ProcessingItemStatusChanged;
					ItemsProcessedWithErrorCount++;
					ItemsToProcessCount--;
					break;

				case ProcessingItemStatus.Cancelled:
					sender.ProcessingItemStatusChanged -= ProcessingItemStatusChanged;
					ItemsToProcessCount--;
					ItemsCount--;
					break;
			}
		}

		/// <summary>
		/// On start, the first pass sets startDate and begins the timer cycle, and the progress is
		/// then forced back to 0. It overrides whatever value that pass produced, including the 100
		/// set when nothing is queued.
		/// </summary>
		private void ProcessingServiceStatusChanged(IProcessingService sender, ProcessingServiceStatus status)
		{
				switch (status) {
					case ProcessingServiceStatus.Started:
						ComputeStatistics();
						GlobalProgression = 0;
						break;

					case ProcessingServiceStatus.Stopped:
						StopProgression();
						break;
				}
		}
		#endregion

		#region ElapsedTimer event handling
		/// <summary>
		/// Runs every tick and on service start. If no item is Awaiting or InProcess, it stops the
		/// progression and returns without restarting the timer, which ends the tick cycle.
		/// Otherwise it adds the estimate for the running items to the estimate for the waiting
		/// items, updates the progress and schedules the next tick.
		/// </summary>
		private void ComputeStatistics()
		{
			lock(lockList)
			{
				if (startDate == null) { startDate = DateTime.UtcNow; }
				ElapsedDuration = DateTime.UtcNow.Subtract(startDate.Value);

				var itemsToProcess = items.
					Where (i=>i.Status == ProcessingItemStatus.Awaiting || i.Status == ProcessingItemStatus.InProcess).ToArray();
				if (!itemsToProcess.Any()) {
					StopProgression();
					return;
				}
				var processingItemsTime = processingStatistics.ComputeProcessingItemsRemainingDuration(itemsToProcess);
				var waitingItemsTime = processingStatistics.ComputeWaitingRemainingDuration(itemsToProcess);

				RemainingDuration = processingItemsTime + waitingItemsTime;
				GlobalProgression = ComputeGlobalProgression();

				elapsedTimer.Start();
			}
		}

		/// <summary>
		/// Elapsed time as a share of the estimated total, truncated. Example: 30 s elapsed and 90
		/// s remaining give 30 / 120 * 100 = 25. A zero remaining time counts as complete.
		/// </summary>
		private int ComputeGlobalProgression()
		{
			if (RemainingDuration.TotalSeconds == 0) {
				return CompleteProgress;
			}

			return (int)(ElapsedDuration.TotalSeconds / (ElapsedDuration.TotalSeconds + RemainingDuration.TotalSeconds) * CompleteProgress);
		}

		/// <summary>
		/// Clearing startDate makes the next run start its clock from zero. ElapsedDuration keeps
		/// its last value until then.
		/// </summary>
		private void StopProgression()
		{
			elapsedTimer.Stop();

			RemainingDuration = TimeSpan.Zero;
			GlobalProgression = CompleteProgress;
			startDate = null;
		}
		#endregion
	}
}
