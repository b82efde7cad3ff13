/*
 * Starts and cancels an availability check per IDopSource, so a request is withdrawn by passing
 * the same source.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IItemSourceCheckingService : IService
    {
        void RequestSourceAvailabilityCheck(IDopSource source);

        void CancelSourceAvailabilityCheck(IDopSource source);
    }
}
