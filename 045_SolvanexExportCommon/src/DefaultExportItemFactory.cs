/*
 * Builds the plain export item by passing the item, its status controller, its correction settings
 * and its processing statistics straight to the ExportItem constructor, with no other work.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;

using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Export.Common
{
	public class DefaultExportItemFactory : IExportItemFactory
	{
		#region IExportItemFactory Members

		public IExportItem Create([NotNull] IDopItem dopItem, [NotNull] IExportStatusController exportStatusController, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IProcessingServiceStatistics processingServiceStatistics)
		{
			// A new item is created on every call, and nothing is cached or shared between calls.
			return new ExportItem(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics);
		}

		#endregion
	}
}
