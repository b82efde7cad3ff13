using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;

using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Interfaces.ExportStatus;

using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Export.Common.Upload
{
	/// <summary>
	/// Upload-specific export item with no added behaviour; it exists to carry the
	/// IPhotoUploadExportItem marker.
	/// </summary>
	internal class PhotoUploadExportItem : ExportItem, IPhotoUploadExportItem
	{
		#region life and death

		/// <summary>
		/// Initializes a new instance of the <see cref="PhotoUploadExportItem"/> class.
		/// </summary>
		/// <param name="dopItem">The items.</param>
		/// <param name="exportStatusController">The export status controller.</param>
		/// <param name="correctionSettingsService">The correction settings service.</param>
		/// <param name="processingServiceStatistics">The processing service statistics.</param>
		public PhotoUploadExportItem(IDopItem dopItem, IExportStatusController exportStatusController, ICorrectionSettingsService correctionSettingsService, IProcessingServiceStatistics processingServiceStatistics)
			: base(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics)
		{
		}

		#endregion
	}
}
