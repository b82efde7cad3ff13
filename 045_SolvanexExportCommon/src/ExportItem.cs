/*
 * Wraps an item for export and exposes its name, source path, raw flag and copy information,
 * together with the processing pieces the export needs. The constructor builds a single
 * ProcessingSource from the item, the correction settings and the status controller. It then
 * computes the raw and virtual-copy flags once, and those flags are not refreshed afterwards. Each
 * CreateProcessingItem call returns a new ExportProcessingItem that shares that one source and the
 * statistics object. Name, module status and export status are read live on each access.
 */
using System.Collections.Generic;
using System.IO;

using LandeZa.OpticsPro.DopCommon.Ambiguity;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Thumbnail;

using PelveNex;

using Solvanex.Export.Common.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Processing;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Export.Common
{
	public class ExportItem : IExportItem, IProcessableExportItem, IExportItemWithDopItem, IExportItemWithProcessingSource
	{
		#region members

		private readonly IDopItem dopItem;
		private readonly IExportStatusController exportStatusController;
		private readonly IProcessingServiceStatistics processingServiceStatistics;
		private readonly ProcessingSource processingSource;

		#endregion

		#region initialization

		public ExportItem([NotNull] IDopItem dopItem, [NotNull] IExportStatusController exportStatusController, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IProcessingServiceStatistics processingServiceStatistics)
		{
			this.dopItem = dopItem;
			this.exportStatusController = exportStatusController;
			this.processingServiceStatistics = processingServiceStatistics;
			// The processing source receives the same status controller as this item, so both read
			// and report the same export status.
			this.processingSource = new ProcessingSource(this.dopItem, correctionSettingsService, this.exportStatusController);

			// This must run after dopItem is assigned, because Initialize reads the item through
			// DopItem.
			this.Initialize();
		}

		#endregion

		#region properties

		IDopItem IExportItemWithDopItem.DopItem
		{
			get { return this.dopItem; }
		}

		public IProcessingSource ProcessingSource
		{
			get { return this.processingSource; }
		}

		#endregion

		#region IExportItem Members

		public string Name
		{
			get { return this.dopItem.Name; }
		}

		public string NameWithoutExtension
		{
			// Strips only the last extension: for example "photo.tif" gives "photo" and "a.b.jpg"
			// gives "a.b".
			get { return Path.GetFileNameWithoutExtension(this.Name); }
		}

		public bool IsRaw
		{
			get;
			private set;
		}

		public string SourcePath
		{
			get
			{
				var dopFileSource = this.dopItem.Source as IDopFileSource;
				// Null when the item's source is not a file source.
				return (dopFileSource == null) ? null : dopFileSource.FullPath;
			}
		}

		public ModuleStatus ModuleStatus
		{
			get { return SingletonProviderBase<AmbiguityHelper, AmbiguityHelper>.Instance.GetModuleStatus(this.dopItem); }
		}

		public ExportStatus ExportStatus
		{
			get { return this.exportStatusController.ExportStatus; }
		}

		public int VirtualCopyIndex
		{
			get;
			private set;
		}

		public bool IsVirtualCopy
		{
			get;
			private set;
		}

		#endregion

		#region extensibility

		protected IDopItem DopItem
		{
			get { return this.dopItem; }
		}

		protected IExportStatusController ExportStatusController
		{
			get { return this.exportStatusController; }
		}

		#endregion

		#region public methods

		public IThumbnail GetThumbnail()
		{
			return this.dopItem.GetThumbnail();
		}

		#endregion

		#region IExportProcessingItem Members

		INotifiableProcessingItem IProcessableExportItem.CreateProcessingItem(IEnumerable<IFileOutputSettings> outputSettings)
		{
			return new ExportProcessingItem(this.processingSource, outputSettings, this.processingServiceStatistics);
		}

		#endregion

		#region helpers

		private void Initialize()
		{
			var input = this.DopItem as IDopInputItem;
			// Only an input item that has siblings is marked as a virtual copy. Otherwise
			// IsVirtualCopy stays false and VirtualCopyIndex stays 0.
			if ((input != null) && input.HasSiblings)
			{
				this.IsVirtualCopy = true;
				this.VirtualCopyIndex = input.VirtualCopyIndex;
			}

			// Short-circuits on HasMetadata, so the source is cast to IDopMetadataHolder only for
			// items that report metadata. Without metadata, IsRaw is false.
			this.IsRaw = this.dopItem.HasMetadata && ((IDopMetadataHolder) this.dopItem.Source).Metadata.IsRaw;
		}

		#endregion
	}
}
