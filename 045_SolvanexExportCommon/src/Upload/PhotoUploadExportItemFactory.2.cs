/*
 * Creates upload export items by wrapping a standard ExportItem together with upload metadata. The
 * metadata is built from the same processing item, the statistics and the Website constant.
 */
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Upload.Utils;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.PhotosImportExport;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Export.Common.Upload
{
    public class PhotoUploadExportItemFactory : IPhotoUploadExportItemFactory
    {
        #region Fields

        public const string Website = "SmugMug";

        #endregion Fields

        #region IPhotoUploadExportItemFactory Members

        public IPhotoUploadExportItem Create(
            [NotNull] IDopItem dopItem,
            [NotNull] IExportStatusController exportStateController,
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            [NotNull] IProcessingServiceStatistics statistics)
        {
            // The ExportItem argument is evaluated first, so its constructor's null checks on the
            // item, the correction settings and the statistics run before any metadata is built.
            return new PhotoUploadExportItem(new ExportItem(dopItem, exportStateController, correctionSettingsService, statistics), new PhotoUploadMetaData(dopItem, statistics, Website));
        }

        #endregion IPhotoUploadExportItemFactory Members
    }
}
