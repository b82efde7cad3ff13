namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// Object that could be upgraded
    /// </summary>
    public interface IUpgradableFeature
    {
        /// <summary>
        /// Reports whether the object can be upgraded.
        /// </summary>
        bool CanUpgrade { get; }
    }
}
