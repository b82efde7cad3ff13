namespace LandeZa.OpticsPro.Interfaces.Progression
{
    /// <summary>
    /// Defines the progression interface mostly used for Batch processing
    /// </summary>
    public interface IMultipleProgression : IProgression
    {
        /// <summary>
        /// Gets the number of process created.
        /// </summary>
        int ProgressionCount { get; }

        /// <summary>
        /// Gets how many progression are finished.
        /// </summary>
        int FinishedCount { get; }

        /// <summary>
        /// Gets how many progression are finished without any errors.
        /// </summary>
        int FinishedWithoutErrorsCount { get; }
    }
}
