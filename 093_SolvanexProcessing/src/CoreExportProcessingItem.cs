/*
 * Links an export processing item to the item it was built from, and reacts to the base class's
 * notification hooks by updating that item and its related records. When images are saved, the
 * base class records them first, and then an output item is created for each saved path, with its
 * slashes normalised. When an image is deleted, its source entry is cleared and its sidecars are
 * removed. When the status becomes Processed or Error, the item's batch status is set, and on
 * error the collected error messages are copied onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PostSharp.Patterns.Contracts;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.SystemInfos;

using Solvanex.Processing.Statistics;

using LandeZa.OpticsPro.OutputSettings;


namespace Solvanex.Processing
{
	public class CoreExportProcessingItem : ProcessingItemBase, IExportProcessingItem
	{

		#region Fields

		private readonly ISidecarService sidecarService;
		private readonly IDopFileSourceHandler fileSourceHandler;
		private readonly IDopItem item;



		#endregion



		#region Constructors

		/// <summary>
		/// The public constructor supplies the shared ProcessingDurationFactory.Instance, so every
		/// item built this way gets a duration tracker.
		/// </summary>
		public CoreExportProcessingItem(IDopItem dopItem, IProcessingSource processingSource, IEnumerable<IFileOutputSettings> outputSettings, ISidecarService sidecarService,
			IDopFileSourceHandler fileSourceHandler, IProcessingServiceStatistics processingServiceStatistics)
			: this(dopItem, processingSource, outputSettings, ProcessingDurationFactory.Instance, sidecarService, fileSourceHandler, processingServiceStatistics)
		{
		}

		#endregion

		/// <summary>
		/// The base constructor throws ArgumentException when outputSettings is empty, so such an
		/// item is never created.
		/// </summary>
		private CoreExportProcessingItem([NotNull] IDopItem dopItem, 
			[NotNull] IProcessingSource processingSource, 
			[NotNull] IEnumerable<IFileOutputSettings> outputSettings, 
			[NotNull] IProcessingDurationFactory processingDurationFactory, 
			[NotNull] ISidecarService sidecarService, 
			[NotNull] IDopFileSourceHandler fileSourceHandler,
		[NotNull] IProcessingServiceStatistics processingServiceStatistics)
			: base(processingSource, processingDurationFactory, outputSettings, processingServiceStatistics)
		{
			this.sidecarService = sidecarService;
			this.fileSourceHandler = fileSourceHandler;
			this.item = dopItem;
		}


		#region Properties

		public IDopItem Item
		{
			get { return item; }
		}

		#endregion

		#region Override methods



		protected override void OnImagesDeleted(string imageFilepath)
		{
			// UpdateSourceEntries is called with the deleted path and an empty string before the
			// sidecars for that same path are deleted.
			fileSourceHandler.UpdateSourceEntries(imageFilepath, string.Empty);
			sidecarService.DeleteForFileSource(imageFilepath);
		}

		protected override void OnImagesSaved(IDictionary<IFileOutputSettings, string> savedImages)
		{
			// Calling the base first stores the dictionary in SavedImages, so it is set even if
			// every output creation below fails.
			base.OnImagesSaved(savedImages);
			foreach (KeyValuePair<IFileOutputSettings, string> keyValuePair in savedImages)
			{
				// Each entry has its own try block, so one failed output item is logged and the
				// loop goes on with the rest.
				try
				{
					// Backslashes become forward slashes, so a saved path of "out\a.jpg" is passed
					// as "out/a.jpg".
					DopOutputItemHandler.CreateOutputForInput(this, keyValuePair.Key, keyValuePair.Value.Replace("\\", "/"));
				}
				catch (Exception ex)
				{
					ProcessingLogExtension.Processing(Log.Helper).Error(ex, "Unable to create output item for '{0}'", new object[]{
						keyValuePair.Value
					});
				}
			}
		}

		protected override void OnStatusChanged(ProcessingItemStatus newStatus)
		{
			switch (newStatus)
			{
				case ProcessingItemStatus.Processed:
					item.ProcessingStatus = BatchStatus.ProcessDone;
					return;
				case ProcessingItemStatus.Error:
					// Each recorded exception contributes its message, or its full type name when
					// the message is empty, so an InvalidOperationException with no message yields
					// "System.InvalidOperationException".
					item.Errors = (from ex in Errors
						select string.IsNullOrEmpty(ex.Message) ? ex.GetType().FullName : ex.Message).ToList();
					item.ProcessingStatus = BatchStatus.ProcessError;
					break;
				// Any other status, such as an in-progress one, leaves the item's batch status
				// unchanged.
				default:
					return;
			}
		}




		#endregion




	}
}
