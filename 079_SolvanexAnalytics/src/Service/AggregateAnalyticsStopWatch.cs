namespace Solvanex.Analytics.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Solvanex.Analytics.Interfaces;

    /// <summary>
    /// Aggregates multiple calls to <see cref="IAnalyticsStopWatch"/>.
    /// </summary>
    internal class AggregateAnalyticsStopWatch : IAnalyticsStopWatch
    {
        /// <summary>
        /// The <see cref="IAnalyticsStopWatch"/> list.
        /// </summary>
        private readonly IEnumerable<IAnalyticsStopWatch> analyticsStopWatches;

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregateAnalyticsStopWatch" /> class.
        /// </summary>
        /// <param name="analyticsStopWatches">The analytics stop watches.</param>
        internal AggregateAnalyticsStopWatch(IEnumerable<IAnalyticsStopWatch> analyticsStopWatches)
        {
            // Null is rejected, but an empty sequence is allowed and gives a stopwatch whose
            // Dispose and Cancel do nothing.
            if (analyticsStopWatches == null)
            {
                throw new ArgumentNullException("analyticsStopWatches");
            }

            // ToArray enumerates the source once, here. The source may be a lazy iterator over
            // backends, and re-enumerating it would call TrackDuration again and act on new
            // stopwatches.
            this.analyticsStopWatches = analyticsStopWatches.ToArray();
        }

        /// <summary>
        /// Disposes all the aggregated stop watches.
        /// </summary>
        public void Dispose()
        {
            foreach (var analyticsStopWatch in this.analyticsStopWatches)
            {
                analyticsStopWatch.Dispose();
            }
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            foreach (var analyticsStopWatch in this.analyticsStopWatches)
            {
                analyticsStopWatch.Cancel();
            }
        }
    }
}
