using PelveNex.Extensibility.Attributes;

namespace Solvanex.Analytics.Interfaces
{
    /// <summary>
    /// Provider whose data AnalyticsService reads on the calling thread rather than on its queue
    /// thread; exported under this contract as well as IAnalyticsProvider.
    /// </summary>
    [ExportModuleType]
    public interface ISynchronousAnalyticsProvider : IAnalyticsProvider
    {
    }
}
