using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;

using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Export.Common.Upload
{
	/// <summary>
	/// Factory for upload exports; it returns PhotoUploadExportItem so consumers can detect upload
	/// items by their interface.
	/// </summary>
	public class PhotoUploadExportItemFactory : IExportItemFactory
	{
		#region IExportItemFactory Members

		/// <summary>
		/// Creates the specified item.
		/// </summary>
		/// <param name="dopItem">The items.</param>
		/// <param name="exportStatusController">The export status controller.</param>
		/// <param name="correctionSettingsService">The correction settings service.</param>
		/// <param name="processingServiceStatistics">The processing service statistics.</param>
		/// <returns>The export item</returns>
		public IExportItem Create([NotNull] IDopItem dopItem, [NotNull] IExportStatusController exportStatusController, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IProcessingServiceStatistics processingServiceStatistics)
		{
			return new PhotoUploadExportItem(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics);
		}

		#endregion
	}
}
