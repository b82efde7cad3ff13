/*
 * Service that collects and sends statistics when needed, is told of a proper close, and toggles a
 * crash counter.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IStatisticPusherService : IService
    {
        void CollectAndSendStatisticsIfNeeded();

        void ApplicationProperlyClosed();

        bool EnableCrashesCounter { get; set; }
    }
}
