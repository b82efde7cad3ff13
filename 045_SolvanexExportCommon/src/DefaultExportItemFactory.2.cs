/*
 * Creates the standard export item for one processing item. The processing item, the correction
 * settings service and the statistics are checked for null in that order. The four arguments are
 * then handed unchanged to a new ExportItem, whose constructor repeats those checks and prepares
 * its own output settings.
 */
using System;
using Solvanex.Export.Common.Properties;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Export.Common
{
    public class DefaultExportItemFactory : IExportItemFactory
    {
        #region IExportItemFactory Members

        public IExportItem Create(
            [NotNull] IDopItem dopItem, 
            [NotNull] IExportStatusController exportStateController, 
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            [NotNull] IProcessingServiceStatistics statistics)
        {
            if(dopItem == null)
            {
                throw new ArgumentNullException("dopItem");
            }
           
            if(null == correctionSettingsService)
            {
                // Unlike the other two checks, this exception's parameter text comes from a
                // localized resource message rather than the literal parameter name.
                throw new ArgumentNullException(Resources.CorrectionSettingsService.ParamIsNullMsg());
            }
            if(statistics == null)
            {
                throw new ArgumentNullException("statistics");
            }

            return new ExportItem(dopItem, exportStateController, correctionSettingsService, statistics);
        }

        #endregion
    }
}
