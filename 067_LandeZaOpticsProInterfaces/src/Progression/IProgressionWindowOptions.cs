namespace LandeZa.OpticsPro.Interfaces.Progression
{
    /// <summary>
    /// Options of a progression window.
    /// </summary>
    public interface IProgressionWindowOptions
    {
        /// <summary>
        /// True runs the progression window on a separate thread, keeping it responsive while the
        /// caller's thread is busy.
        /// </summary>
        bool CreateCustomThread { get; }

        bool ShowModalProgressWindow { get; }
    }
}
