/*
 * Shared module that toggles the queue popup's visibility relative to a given element and reports
 * changes with the new visibility flag.
 */
using System.Windows;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Interfaces.Queue
{
    [ExportModuleType]
    public interface IExportQueuePopupController : ISharedModule
    {
        // Events
        event VisibilityChangedHandler VisibilityChanged;

        // Methods
        void ToggleVisibility(UIElement placement);
    }

    public delegate void VisibilityChangedHandler(bool isVisible);
}
