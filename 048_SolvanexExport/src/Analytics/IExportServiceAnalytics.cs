using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Analytics
{
    /// <summary>
    /// The service that reports every finished export job and its items to the analytics.
    /// </summary>
    [ExportModuleType]
    public interface IExportServiceAnalytics : IService
    {
    }
}
