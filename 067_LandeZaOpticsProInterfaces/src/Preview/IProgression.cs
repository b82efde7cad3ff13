namespace LandeZa.OpticsPro.Interfaces.Preview
{
    /// <summary>
    /// Defines a delegate for <see cref="IProgression"/> update.
    /// </summary>
    /// <seealso cref="IProgression"/>
    public delegate void ProgressionChangedHandler(IProgression sender);

    /// <summary>
    /// Defines the preview progression step, progression and events.
    /// The interface consideres <c>Process</c> as a blocking call.
    /// </summary>
    public interface IProgression
    {
        /// <summary>
        /// Occurs when the progression value changes.
        /// </summary>
        event ProgressionChangedHandler ProgressionChanged;

        /// <summary>
        /// Gets the current preview progression step.
        /// </summary>
        string Step
        {
            // Text naming the current stage; it is not a fixed set of values.
            get;
        }

        /// <summary>
        /// Gets the preview progression value. Progression is a percent-like value in the range [0, 100].
        /// </summary>
        uint Progression
        {
            // Always from 0 to 100; ProgressionChanged is raised when it moves.
            get;
        }
    }
}
