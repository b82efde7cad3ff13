/*
 * Times a tracked operation and writes the result as a trace line to the given logger when the
 * watch is disposed. Timing starts in the constructor. If Cancel runs before Dispose, the clock
 * stops early, and Dispose then logs the operation as cancelled, with the time elapsed at
 * cancellation, instead of as a completed timing.
 */
namespace Solvanex.Analytics.Backends.Logger
{
    using System;
    using System.Diagnostics;

    using Solvanex.Analytics.Interfaces;

    using PelveNex.Logger;

    /// <summary>
    /// Analytics StopWatch used by <see cref="LoggerBackend"/>.
    /// </summary>
    internal class LoggerAnalyticsStopWatch : IAnalyticsStopWatch
    {
        private readonly string key;

        private readonly ILogger logger;

        private readonly ITrackingContext context;

        private readonly Stopwatch stopwatch = new Stopwatch();

        internal LoggerAnalyticsStopWatch(string key, ILogger logger, ITrackingContext context)
        {
            // An empty key is rejected the same way as a null one, with ArgumentNullException.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            this.key = key;
            this.logger = logger;
            this.context = context;

            // Timing starts only after all three arguments are checked, so a failed construction
            // never starts the clock.
            this.stopwatch.Start();
        }

        /// <summary>
        /// Stops the stopwatch and logs the elapsed time.
        /// </summary>
        public void Dispose()
        {
            // Only Cancel stops the watch before Dispose, so a watch that is no longer running
            // here means the operation was cancelled.
            if (this.stopwatch.IsRunning)
            {
                this.stopwatch.Stop();
                this.logger.Trace("TrackTiming -> {0} : {1}ms (Context: {2})", this.key, this.stopwatch.ElapsedMilliseconds, this.context);
            }
            else
            {
                this.logger.Trace("TrackTiming -> {0} : Cancelled during execution (after {1}ms) (Context: {2})", this.key, this.stopwatch.ElapsedMilliseconds, this.context);
            }
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            this.stopwatch.Stop();
        }
    }
}
