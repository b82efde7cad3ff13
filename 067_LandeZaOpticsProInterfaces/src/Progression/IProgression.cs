namespace LandeZa.OpticsPro.Interfaces.Progression
{
    using System;

    /// <summary>
    /// Notifies a progression value has changed.
    /// </summary>
    /// <param name="sender">The progression.</param>
    /// <param name="value">The new value.</param>
    public delegate void ProgressionChangedHandler(IProgression sender, double value);

    /// <summary>
    /// Notifies a progression status has changed.
    /// </summary>
    /// <param name="sender">The progression.</param>
    /// <param name="status">The new status.</param>
    public delegate void ProgressionStatusChangedHandler(IProgression sender, ProgressionStatus status);

    /// <summary>
    /// Defines a progression.
    /// </summary>
    public interface IProgression
    {
        /// <summary>
        /// Gets the current value.
        /// </summary>
        double Current { get; }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        double Maximum { get; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        ProgressionStatus Status { get; }

        /// <summary>
        /// Gets the error.
        /// </summary>
        Exception Error { get; }

        /// <summary>
        /// Occurs when the current value changes.
        /// </summary>
        event ProgressionChangedHandler ProgressionCurrentChanged;

        /// <summary>
        /// Occurs when the maximum value changes.
        /// </summary>
        event ProgressionChangedHandler ProgressionMaximumChanged;

        /// <summary>
        /// Occurs when the status changes.
        /// </summary>
        event ProgressionStatusChangedHandler ProgressionStatusChanged;
    }
}
