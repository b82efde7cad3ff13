/*
 * Marks a feature that reports its current Edition: None, Essential or Elite.
 */
namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public interface ISegmentedFeature : IFeature
    {
        Edition Edition { get; }
    }
}
