using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// LandeZa ViewPoint 2, the version that can be tried.
    /// </summary>
    [ExportModuleType]
    public interface IViewPoint2Feature : IViewPointFeature, ITestableFeature
    {
    }
}
