namespace LandeZa.OpticsPro.Interfaces.Progression
{
    using System;

    /// <summary>
    /// Progression which measures its elapsed time.
    /// </summary>
    public interface ITimedProgression : IProgression
    {
        /// <summary>
        /// Time measured since the progression started.
        /// </summary>
        TimeSpan ElapsedTime { get; }
    }
}
