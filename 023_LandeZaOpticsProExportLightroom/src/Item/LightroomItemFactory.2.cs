/*
 * Builds the export items for the Lightroom export. Each Create overload wraps a
 * LightroomOutputItem, made from the item and its correction settings, in a JobItem that reports
 * to the status controller and the statistics. The short overload leaves the output options at
 * their defaults. The long one first copies the thumbnail, naming and watermark settings onto the
 * output item.
 */
using System.ComponentModel.Composition;
using Solvanex.Export.Common.Directory.Interface;
using Solvanex.Export.Common.File.Interface;
using Solvanex.Export.Common.Name.Interface;
using Solvanex.Export.Common.Profile.Interface;
using Solvanex.Export.Common.Thumbnail.Interface;
using Solvanex.Export.Common.Watermark.Interface;
using Solvanex.Export.Interfaces.ExportStatus;
using LandeZa.OpticsPro.Export.Lightroom.Plugin;
using LandeZa.OpticsPro.Export.Lightroom.Service;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Export.Item;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Export.Lightroom.Item
{
	[ExportInterfaceImplm(typeof(IExportItemFactory))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class LightroomItemFactory : IExportItemFactory
	{
		#region IExportItemFactory Members

		/// <summary>
		/// Unlike the other overload, statistics carry no NotNull contract here, so a null value
		/// may be passed straight to JobItem.
		/// </summary>
		public IExportItem Create(
			[NotNull] IDopItem item,
			[NotNull] IExportStatusController exportStatusController,
			[NotNull] ICorrectionSettingsService correctionSettingsService,
			IProcessingServiceStatistics processingServiceStatistics)
		{
			var output = new LightroomOutputItem(item, correctionSettingsService);

			return new JobItem(output, exportStatusController, processingServiceStatistics);
		}

		public IExportItem Create(
			[NotNull] IDopItem item,
			[NotNull] IExportDirectory exportDirectory,
			[NotNull] IExportName exportName,
			[NotNull] IExportFile exportFile,
			[NotNull] IExportThumbnail exportThumbnail,
			[NotNull] IExportProfile exportProfile,
			[NotNull] IExportWatermark exportWatermark,
			[NotNull] IExportStatusController exportStatusController,
			[NotNull] ICorrectionSettingsService correctionSettingsService,
			[NotNull] IProcessingServiceStatistics processingServiceStatistics)
		{
			var output = new LightroomOutputItem(item, correctionSettingsService);

			// Thumbnail
			if (exportThumbnail.Activate)
			{
				// Thumbnail size, prefix and suffix are copied only when thumbnails are active;
				// otherwise the output item keeps its own values.
				output.Thumbnail = true;
				output.ThumbnailMaximumWidth = exportThumbnail.MaximumWidth;
				output.ThumbnailMaximumHeight = exportThumbnail.MaximumHeight;
				output.ThumbnailPrefix = exportThumbnail.Prefix;
				output.ThumbnailSuffix = exportThumbnail.Suffix;
			}

			// Export Name
			output.FitNameToBeginning = exportName.FitNameToBeginning;

			// Watermark
			if (exportWatermark.Activate)
			{
				// Only the on/off state of the watermark is passed on to the output item.
				output.Watermark = true;
			}

			// All output settings are applied before wrapping, so the JobItem receives the fully
			// configured output item.
			return new JobItem(output, exportStatusController, processingServiceStatistics);
		}

		#endregion IExportItemFactory Members
	}
}
