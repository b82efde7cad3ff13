namespace Solvanex.Analytics.Backends.Logger
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using Solvanex.Analytics.Interfaces;
    using Solvanex.Analytics.Log;
    using Solvanex.Analytics.Service;

    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    /// <summary>
    /// Analytics backend that uses <see cref="ILogger"/>.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AnalyticsImplementation]
    internal class LoggerBackend : IAnalyticsBackend
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggerBackend" /> class.
        /// </summary>
        internal LoggerBackend()
            : this(Log.Helper.Analytics())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggerBackend"/> class.
        /// </summary>
        /// <param name="logger">The <see cref="ILogger"/>.</param>
        internal LoggerBackend(ILogger logger)
        {
            // Rejecting null here means the other methods can use the logger unchecked.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this.logger = logger;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            this.logger.Trace("Started Debug analytics backend");
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            this.logger.Trace("Stopping Debug analytics backend");
        }

        /// <summary>
        /// Tracks the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="values">The values.</param>
        /// <param name="context">The context.</param>
        public void TrackValues(string key, IDictionary<string, object> values, ITrackingContext context)
        {
            // Everything is written at Trace level, one header line followed by one line per
            // value.
            this.logger.Trace("TrackValue -> {0} (Context: {1})", key, context);
            foreach (var kvp in values)
            {
                this.logger.Trace(" - {0} : {1}", kvp.Key, this.FormatValue(kvp.Value));
            }
        }

        /// <summary>
        /// Tracks the exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="context">The context.</param>
        public void TrackException(Exception exception, ITrackingContext context)
        {
            // The exception is passed to the logger itself, not only its message.
            this.logger.Trace(exception, "TrackException (Context: {0})", context);
        }

        /// <summary>
        /// Tracks the duration.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="context">The context.</param>
        /// <returns>The analytics stopwatch.</returns>
        public IAnalyticsStopWatch TrackDuration(string key, ITrackingContext context)
        {
            // The stopwatch starts now and logs to this backend's logger on Dispose.
            return new LoggerAnalyticsStopWatch(key, this.logger, context);
        }

        /// <summary>
        /// Formats the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The <see cref="string"/> corresponding value.</returns>
        private string FormatValue(object value)
        {
            // Sequences of strings are logged as a list, for example { "a", "b" } becomes [ 'a',
            // 'b' ]. A single string is not an IEnumerable<string> and uses ToString.
            var values = value as IEnumerable<string>;
            if (values != null)
            {
                return string.Format("[ '{0}' ]", string.Join("', '", values));
            }
            else
            {
                // Null becomes an empty string.
                return value == null ? string.Empty : value.ToString();
            }
        }
    }
}
