using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.Extensibility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel.Composition;
using PelveNex.Logger;

namespace Solvanex.Processing.Statistics
{
    /// <summary>
    /// This class implements the IProcessingServiceStatistics interface
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProcessingServiceStatistics : IProcessingServiceStatistics, ISharedModule
    {
        #region Constants

        //Number of last duration to register
        private const int LastDurationsCount = 500;

        //Used when there are no durations
        private const double DefaultImageSize = 24.0 * 1.0e6;
        /// <summary>
        /// These are seconds for an image of DefaultImageSize, used only when that kind's history
        /// is empty. For example, a raw item of 12e6 gives 12e6 / 24e6 * 30 = 15 s.
        /// </summary>
        private const double DefaultDurationRaw = 30.0;
        private const double DefaultDurationRgb = 15.0;

        #endregion

        #region Private vars
		/// <summary>
		/// Readers block on this until InitLastDurations finishes, whether the load succeeded or
		/// threw.
		/// </summary>
		private readonly ManualResetEventSlim initDurationsEvent = new ManualResetEventSlim(false);

		//QUeues of last durations for Raw and RGB
        private Queue<Tuple<TimeSpan, long>> rgbLastDurations = new Queue<Tuple<TimeSpan, long>>();
        private Queue<Tuple<TimeSpan, long>> rawLastDurations = new Queue<Tuple<TimeSpan, long>>();

        #endregion

        /// <summary>
        /// Creates a statistics instance
        /// </summary>
        public ProcessingServiceStatistics()
        {
            // History loads on a pool thread so construction does not block. Access through the
            // properties waits for it.
            ThreadPool.QueueUserWorkItem(data => InitLastDurations(LastDurationsCount));
        }

		/// <summary>
		/// Both getters block until the first load completes. The fields stay empty if the load
		/// returned null for them or threw.
		/// </summary>
		private Queue<Tuple<TimeSpan, long>> RgbLastDurations 
		{
			get 
			{
				initDurationsEvent.Wait ();
				return rgbLastDurations;
			}
		}

		private Queue<Tuple<TimeSpan, long>> RawLastDurations 
		{
			get 
			{
				initDurationsEvent.Wait ();
				return rawLastDurations;
			}
		}

        #region IProcessingServiceStatistics implementation

        /// <summary>
        /// Compute the remaining duration of the items still being processed
        /// </summary>
        /// <param name="allItems">Items to test</param>
        /// <returns>TimeSpan remaining</returns>
        public TimeSpan ComputeProcessingItemsRemainingDuration(IEnumerable<IProcessingItem> allItems)
        {
            // Processing items run in parallel, so the longest remaining one is the total.
            var items = allItems.Where(item => item.Status == ProcessingItemStatus.InProcess);
            if (items.Any())
            {
                //Now process the max of all
                return items.Max(item => item.Durations.RemainingDuration);
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Compute the remaining duration of the items waiting for being processed
        /// </summary>
        /// <param name="allItems">Items to test</param>
        /// <returns>TimeSpan remaining</returns>
        public TimeSpan ComputeWaitingRemainingDuration(IEnumerable<IProcessingItem> allItems)
        {
            var remainingDuration = TimeSpan.Zero;
            var items = allItems.Where(item => item.Status == ProcessingItemStatus.Awaiting);
            if (items.Any())
            {
                // This simulates MaxDopCorProcesses workers and gives each waiting item to the
                // least-loaded one. For example, 2 workers and three 10 s items end at 20 s and 10
                // s, giving 20 s. A setting of 0 makes Min() throw on the empty array.
                var itemsCount = Properties.Settings.Default.MaxDopCorProcesses;
                var durations = new TimeSpan[itemsCount];
                foreach (var item in items)
                {
                    //Store in the index of the minimal durations
                    var minDurationIndex = Array.IndexOf(durations, durations.Min());
                    if (minDurationIndex >= 0)
                    {
                        //Update the duration (cumulated) of the thread handling it
                        durations[minDurationIndex] += item.Durations.RemainingDuration;
                    }
                }
                //...and now compute the max of all the durations as the total waiting duration
                remainingDuration = durations.Max();
            }
            return remainingDuration;
        }

		/// <summary>
		/// Asynchronously get the average durations for rgb and raw items
		/// </summary>
		/// <param name="count"></param>
		private void InitLastDurations(int count)
		{
			try 
			{
				Queue<Tuple<TimeSpan, long>> rawDurations;
				Queue<Tuple<TimeSpan, long>> rgbDurations;
				// A null output leaves the matching field unassigned.
				LandeZa.OpticsPro.DataModels.Handlers.DopOutputItemHandler.GetLastOutputItemsProcessDuration(count, out rawDurations, out rgbDurations);
				if (rgbDurations != null)
				{
					rgbLastDurations = rgbDurations;
				}
				if (rawDurations != null)
				{
					rawLastDurations = rawDurations;
				}
			}
			catch (Exception)
			{
				// Without history the default durations apply.
			}
			finally 
			{
				// Set runs in finally so waiters are released even if the load throws.
				initDurationsEvent.Set();
			}
		}

        /// <summary>
        /// Update the last duration queue, used to compute remaining durations
        /// </summary>
        /// <param name="item">Item just processed</param>
        public void UpdateLastDuration(IProcessingItem item)
        {
			initDurationsEvent.Wait();
            var queue = item.ImageFormat.IsRaw ? RawLastDurations : RgbLastDurations;
            // Locking on the queue itself serialises enqueue and average on the same history.
            lock (queue)
            {
                queue.Enqueue(new Tuple<TimeSpan, long>(item.Durations.ElapsedDuration, item.ImageFormat.Dimensions));
                // Only the 500 most recent samples per kind are kept, and the oldest is dropped
                // first.
                if (queue.Count > LastDurationsCount)
                {
                    queue.Dequeue();
                }
            }
        }

        /// <summary>
        /// Compute the expected duration to process an item
        /// </summary>
        /// <param name="item">Item just processed</param>
        public TimeSpan ComputeExpectedDuration(IProcessingItem item)
        {
			initDurationsEvent.Wait();
			var queue = item.ImageFormat.IsRaw ? RawLastDurations : RgbLastDurations;
            lock (queue)
            {
                if (queue != null && queue.Any())
                {
                    //Duration to process an image is proportional to its size
                    //Compute duration with last items in database and average
                    return TimeSpan.FromSeconds(item.ImageFormat.Dimensions / queue.Average(a => a.Item2 / a.Item1.TotalSeconds));
                }
                else
                {
                    //Compute duration with default values
                    return TimeSpan.FromSeconds(item.ImageFormat.Dimensions / DefaultImageSize * (item.ImageFormat.IsRaw ? DefaultDurationRaw : DefaultDurationRgb));
                }
            }
        }
        #endregion
    }
}
