/*
 * Service whose only member is a settable Enabled switch.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface ISingleInstanceService : IService
    {
        bool Enabled {get; set;}
    }
}
