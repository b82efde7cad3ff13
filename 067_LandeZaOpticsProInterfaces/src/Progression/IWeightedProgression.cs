namespace LandeZa.OpticsPro.Interfaces.Progression
{
    using System;

    /// <summary>
    /// Progression which has a weight.
    /// </summary>
    public interface IWeightedProgression : IProgression, IDisposable
    {
        /// <summary>
        /// Weight of this progression when combined with others into an overall value.
        /// </summary>
        double Weight { get; }
    }
}
