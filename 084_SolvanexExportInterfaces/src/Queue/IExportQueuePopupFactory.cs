/*
 * Shared module that creates instances of the export queue popup.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Interfaces.Queue
{
    [ExportModuleType]
    public interface IExportQueuePopupFactory : ISharedModule
    {
        // Methods
        IExportQueuePopup Create();
    }
}
