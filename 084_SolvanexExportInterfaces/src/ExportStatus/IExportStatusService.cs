/*
 * Shared module that pairs an IDopItem with its export item on registration and returns the status
 * controller when asked from either side of that pair.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.Export.Interfaces.ExportItem;

namespace Solvanex.Export.Interfaces.ExportStatus
{
    [ExportModuleType]
    public interface IExportStatusService : ISharedModule
    {
        // Methods
        void Register(IDopItem dopItem, IExportItem exportItem);

        IExportStatusController GetController(IDopItem dopITem);

        IExportStatusController GetController(IExportItem exportItem);
    }
}
