using System.Collections.Generic;
using Solvanex.Analytics.Converters;
using Solvanex.Export.Interfaces.ExportItem;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Export.Analytics
{
    /// <summary>
    /// The per-item half of the export analytics: ExportServiceAnalytics.cs reports each finished
    /// job, then each of its items that carries a DopItem through this method.
    /// </summary>
    public partial class ExportServiceAnalytics
    {
        /// <summary>
        /// One "Image exported" event per item: its source format and module status, and the
        /// corrections its settings apply (Prime, ClearView, Smart Lighting and those the
        /// corrections helper selects).
        /// </summary>
        private void PushAnalytics(IExportItem exportItem, IDopItem dopItem)
        {
            var values = new Dictionary<string, object>();
            var source = dopItem.Source as IDopSingleSource;

            values["Raw"] = exportItem.IsRaw;
            values["Virtual copy"] = exportItem.IsVirtualCopy;
            values["Module status"] = this.GetModuleStatus(source == null ? null : source.CafId, exportItem);

            if (source != null)
            {
                values["Image format"] = this.GetImageExtension(source);
                values["GPS"] = source.Metadata != null && this.metadataHelper.HasGpsInfo(source.Metadata);
            }

            var settings = dopItem.Settings;
            if (settings != null)
            {
                values["Prime"] = this.noiseCorrectionHelper.IsPrimeEnabled(settings);
                values["ClearView"] = this.clearViewCorrectionHelper.IsCorrectionActive(settings);
                values["Smart Lighting"] = EnumDescriptionConverter.ConvertValue(this.smartLightingCorrectionHelper.GetSmartLightingMode(settings), null);

                foreach (var correctionValue in this.correctionsAnalyticsHelper.GetCorrectionSettingsToPush(settings))
                {
                    values[correctionValue.Key] = correctionValue.Value;
                }
            }

            this.analyticsService.TrackValues("Image exported", values);
        }
    }
}
