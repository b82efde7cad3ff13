namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using System;

    /// <summary>
    /// Durations of a processing item.
    /// </summary>
    public interface IProcessingDuration
    {
        /// <summary>
        /// Gets the elapsed duration.
        /// </summary>
        TimeSpan ElapsedDuration { get; }

        /// <summary>
        /// Gets the remaining duration.
        /// </summary>
        TimeSpan RemainingDuration { get; }
    }
}
