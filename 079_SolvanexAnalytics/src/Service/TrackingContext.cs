namespace Solvanex.Analytics.Service
{
    using System;

    using Solvanex.Analytics.Interfaces;

    /// <summary>
    /// Default implementation of <see cref="ITrackingContext"/> used internally by <see cref="AnalyticsService"/>.
    /// </summary>
    internal class TrackingContext : ITrackingContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrackingContext" /> class.
        /// </summary>
        public TrackingContext()
        {
            // Fixed at construction in UTC, so it records when the event was raised.
            this.EventDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets the UTC event date time.
        /// </summary>
        /// <value>
        /// The UTC event date time.
        /// </value>
        public DateTime EventDateTime { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // "O" is the round-trip format. For this UTC value it ends in Z.
            return string.Format("Original event = {0}", this.EventDateTime.ToString("O"));
        }
    }
}
