/*
 * Holds an export status, accepts a progression to follow, and raises changes through a handler
 * that passes the sender and the new status.
 */
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Interfaces.ExportStatus
{
    public delegate void ExportStatusChangedHandler(IExportStatusController sender, ExportStatus status);

    public interface IExportStatusController
    {
        // Properties
        ExportStatus ExportStatus { get; }

        // Methods
        void RegisterExportProgression(IProgression progression);

        // Events
        event ExportStatusChangedHandler ExportStatusChanged;
    }
}
