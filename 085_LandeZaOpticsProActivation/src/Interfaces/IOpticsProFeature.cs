using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// LandeZa OpticsPro itself: activable with a code, testable with a trial, sold in the
    /// Essential and Elite editions.
    /// </summary>
    [ExportModuleType]
    public interface IOpticsProFeature : IActivableFeature, ITestableFeature, ISegmentedFeature
    {
    }
}
