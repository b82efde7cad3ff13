/*
 * Wraps a file-backed item as a processing source. On construction it checks the source type,
 * keeps a validated clone of the item's correction settings, and captures the image format from
 * the source metadata. It then exposes the item's name, path, rotations and sibling and
 * virtual-copy details. While its events are registered, it vetoes deletion of the item whenever
 * the export status is in progress or waiting. The settings and format are fixed once built, so
 * later changes on the item are not reflected.
 */
using System;
using System.ComponentModel;

using LandeZa.OpticsPro.DopCommon;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;

using Solvanex.Export.Interfaces.ExportStatus;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Processing
{
	public class ProcessingSource : IProcessingSource
	{
		#region Fields

		private readonly IDopItem item;
		private readonly ICorrectionSettingsService correctionSettingsService;
		private readonly IProcessingImageFormat imageFormat;
		private readonly IExportStatusController exportStatusController;
		private readonly ICorrectionSettings settings;

		#endregion


		#region Constructor

		public ProcessingSource([NotNull] IDopItem item, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IExportStatusController exportStatusController)
		{
			// This check also guarantees that the cast to IDopFileSource in FullPath succeeds.
			if (!(item.Source is IDopFileSource))
			{
				throw new ArgumentException("Item source must be a IDopFileSource");
			}

			this.item = item;
			this.correctionSettingsService = correctionSettingsService;
			this.exportStatusController = exportStatusController;
			settings = ValidateSettings(this.item.Settings);
			// The source is cast with as; ProcessingImageFormat copies the metadata values once,
			// so the format is a snapshot.
			imageFormat = new ProcessingImageFormat(this.item.Source as IDopMetadataHolder);
		}

		#endregion


		#region Properties

		/// <summary>
		///     Gets the source full path.
		/// </summary>
		public string FullPath
		{
			get { return ((IDopFileSource)item.Source).FullPath; }
		}

		/// <summary>
		///     Gets the item name.
		/// </summary>
		public string Name
		{
			get { return item.Name; }
		}

		public ICorrectionSettings GetSettings()
		{
			return settings;
		}

		public IProcessingImageFormat ImageFormat
		{
			get { return imageFormat; }
		}

		public ImageRotation SourceRotation
		{
			// A missing EXIF orientation is treated as 1, the standard value for an unrotated
			// image.
			get { return ExifHelper.GetRotationFromExif(((IDopMetadataHolder)item.Source).Metadata.Rotation ?? 1); }
		}

		public ImageRotation UserRotation
		{
			get { return item.Rotation; }
		}

		public bool HasSiblings
		{
			get
			{
				// Items that are not IDopInputItem always report no siblings.
				var input = item as IDopInputItem;
				return input != null && input.HasSiblings;
			}
		}

		public int VirtualCopyIndex
		{
			get
			{
				var input = item as IDopInputItem;
				// Items that are not IDopInputItem report index 0.
				return input != null ? input.VirtualCopyIndex : 0;
			}
		}

		#endregion


		#region Public methods

		public void RegisterEvents()
		{
			// This is called from the ProcessingItemBase constructor; each call adds another
			// handler, so it must be paired with UnregisterEvents.
			item.ItemDeleting += OnAllowItemDeletion;
		}

		public void UnregisterEvents()
		{
			item.ItemDeleting -= OnAllowItemDeletion;
		}

		#endregion


		#region Private methods

		private ICorrectionSettings ValidateSettings(ICorrectionSettings sourceCorrectionSettings)
		{
			// Validation works on a clone, and that clone is what GetSettings returns, so the
			// item's own settings object is kept apart from this source.
			ICorrectionSettings clonedSettings = sourceCorrectionSettings.Clone();
			ICorrectionsParameters @params = correctionSettingsService.GetParameters(clonedSettings);
			correctionSettingsService.ValidateSettings(@params, this.item, ValidatorCompatibility.WhenBatchProcessingItem);
			return clonedSettings;
		}

		private void OnAllowItemDeletion(IDopItem deletingItem, CancelEventArgs args)
		{
			// Setting Cancel blocks the deletion only in these two states; any other export status
			// lets it proceed.
			if (exportStatusController.ExportStatus == ExportStatus.InProgress || exportStatusController.ExportStatus == ExportStatus.Waiting)
			{
				args.Cancel = true;
			}
		}

		#endregion


	}
}
