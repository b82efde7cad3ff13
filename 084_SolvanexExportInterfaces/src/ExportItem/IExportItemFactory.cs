/*
 * Builds export items from an IDopItem plus the status controller, correction settings and
 * processing statistics passed with it; two side interfaces let an export item also expose its
 * IDopItem or its processing source.
 */
using Solvanex.Export.Interfaces.ExportStatus;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Export.Interfaces.ExportItem
{
    public interface IExportItemFactory
    {
        IExportItem Create(IDopItem dopItem, IExportStatusController exportStatusController, ICorrectionSettingsService correctionSettingsService, IProcessingServiceStatistics processingServiceStatistics);
    }

    public interface IExportItemWithDopItem
    {
        IDopItem DopItem { get; }
    }

    public interface IExportItemWithProcessingSource
    {
        IProcessingSource ProcessingSource { get; }
    }
}
