using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// One version of LandeZa ViewPoint. Every version is exported under this contract.
    /// </summary>
    [ExportModuleType]
    public interface IViewPointFeature : IActivableFeature
    {
    }
}
