using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Analytics
{
    /// <summary>
    /// The service that reports every licence activation to the analytics.
    /// </summary>
    [ExportModuleType]
    public interface IActivationServiceAnalytics : IService
    {
    }
}
