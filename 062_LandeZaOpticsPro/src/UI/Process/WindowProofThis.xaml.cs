/*
 * A window that exports one item with a given correction settings object and one output setting,
 * away from the UI thread. Process resolves the export status controller first. A thread-pool
 * worker then wraps the item in MemoryCloneDopItem so the given settings are used, and builds the
 * processing source and export item. It runs the processing service and finally closes the window
 * through the dispatcher. The name properties read the item and the first output setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;

using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Processing;
using Solvanex.UI.Controls;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.OutputSettings;

using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.Process
{
	using Services = PelveNex.Extensibility.Services;
	/// <summary>
	/// Interaction logic for WindowProofThis.xaml
	/// </summary>
	public partial class WindowProofThis : DopWindow
	{
		public WindowProofThis(
			[NotNull] IDopItem item,
			[NotNull] ICorrectionSettings settings,
			[NotNull] IFileOutputSettings outputSettings,
			[NotNull] IProcessingServiceStatistics processingServiceStatistics,
			[NotNull] ICorrectionSettingsService correctionSettingsService)
		{
			this.item = item;
			this.settings = settings;
			this.processingServiceStatistics = processingServiceStatistics;
			this.correctionSettingsService = correctionSettingsService;

			// Added before InitializeComponent, so CorrectionSettingName already has an entry
			// while the XAML loads.
			outputSettingsList.Add(outputSettings);

			this.InitializeComponent();
		}

		public string DopItemName => this.item.Name;

		public string CorrectionSettingName
		{
			get
			{
				string optionName = string.Empty;
				// Returns the first entry's OutputName, or an empty string when the list has no
				// entry.
				if (this.outputSettingsList.Count > 0)
				{
					optionName = this.outputSettingsList[0].OutputName;
				}

				return optionName;
			}
		}

		public void Process(IProcessingService processingService, ISidecarService sidecarService, IDopFileSourceHandler fileSourceHandler)
		{
			// Resolved on the calling thread before queuing, so the worker only uses the captured
			// controller.
			var exportStatusService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IExportStatusService>();
			var exportStatusController = exportStatusService.GetController(this.item);
			ThreadPool.QueueUserWorkItem(
				data =>
				{
					// The clone pairs the item's source with this.settings. The export therefore
					// uses the settings passed to this window, whatever the item itself holds.
					IDopItem clonedItem = new MemoryCloneDopItem(this.item, this.settings);

					IProcessingSource source = new ProcessingSource(clonedItem, this.correctionSettingsService, exportStatusController);
					CoreExportProcessingItem item = new CoreExportProcessingItem(
						clonedItem,
						source,
						this.outputSettingsList,
						sidecarService,
						fileSourceHandler,
						this.processingServiceStatistics);
					// ProcessItem runs synchronously on the worker, so the window closes only
					// after it returns.
					processingService.ProcessItem(item);

					// The window belongs to the UI thread, so Close is marshalled there with a
					// blocking Dispatcher.Invoke.
					this.Dispatcher.Invoke(this.Close);
				});
		}

		/// <summary>
		/// Lightweight IDopItem handed to processing. Source and HasMetadata come from the wrapped
		/// item, while Settings and SourceSettings come from the proof settings. Name, Rating and
		/// Rotation return fixed values, and AssociatedItem leads back to the wrapped item. The
		/// remaining members only throw NotImplementedException, or accept and ignore writes.
		/// </summary>
		internal class MemoryCloneDopItem : IDopItem, IHasThumbnail, INotifyPropertyChanged
		{
			public MemoryCloneDopItem(IDopItem sourceItem, ICorrectionSettings settings)
			{
				this.sourceItem = sourceItem;
				this.settings = settings;
			}

			public event ItemDeletedHandler ItemDeleted;
			public event ItemDeletingHandler ItemDeleting;
			public event SourceChangedHandler SourceChanged;
			public event Action RotationChanged;
			public event PropertyChangedEventHandler PropertyChanged;

			public IThumbnail GetThumbnail()
			{
				throw new NotImplementedException();
			}

			public BatchStatus ProcessingStatus
			{
				get { throw new NotImplementedException(); }
				// Writes to the status are accepted and discarded.
				set { }
			}

			public CannotProcessReason? CannotProcessReason
			{
				get { throw new NotImplementedException(); }
			}

			public DateTime CreationDate { get { throw new NotImplementedException(); } }
			public DateTime ModificationDate { get { throw new NotImplementedException(); } }
			public string Name
			{
				get { return "MemoryCloneDopItem"; }
				set { throw new NotImplementedException(); }
			}

			public Rating Rating
			{
				get { return Rating.Nothing; }
				set { throw new NotImplementedException(); }
			}

			public ImageRotation Rotation
			{
				get { return ImageRotation.None; }
				set { throw new NotImplementedException(); }
			}

			public ICorrectionSettings Settings { get { return this.settings; } }
			public IDopSource Source { get { return this.sourceItem.Source; } }
			public Guid Guid { get { throw new NotImplementedException(); } }
			public bool CanProcess { get; private set; }
			public bool HasMetadata
			{
				get { return this.sourceItem.HasMetadata; }
			}

			public IEnumerable<string> Errors
			{
				get { throw new NotImplementedException(); }
				set { throw new NotImplementedException(); }
			}

			public string Uuid { get { throw new NotImplementedException(); } }
			public bool MustSaveSidecar { get { throw new NotImplementedException(); } }
			public string NameWithoutExtension { get { throw new NotImplementedException(); } }

			public int ThreadChangingSource
			{
				get { throw new NotImplementedException(); }
				set { throw new NotImplementedException(); }
			}

			public bool Save()
			{
				throw new NotImplementedException();
			}

			public int GetInsertionOrder(IDopProjectList currentList)
			{
				throw new NotImplementedException();
			}

			public void RaiseItemDeleted()
			{
				throw new NotImplementedException();
			}

			public void RaiseItemDeleting(CancelEventArgs args)
			{
				throw new NotImplementedException();
			}

			public void RaiseSourceChanged()
			{
				throw new NotImplementedException();
			}

			public IDopItem AssociatedItem => this.sourceItem;

			/// <summary>
			/// The same object as Settings, meaning the proof settings, not the wrapped item's own.
			/// </summary>
			public ICorrectionSettings SourceSettings => this.Settings;

			private readonly IDopItem sourceItem;
			private readonly ICorrectionSettings settings;
		}

		/// <summary>
		/// The same collection instance is handed to CoreExportProcessingItem in Process.
		/// </summary>
		private readonly FileOutputSettingsCollection outputSettingsList = new FileOutputSettingsCollection();
		private readonly IDopItem item;
		private readonly ICorrectionSettings settings;
		private readonly IProcessingServiceStatistics processingServiceStatistics;
		private readonly ICorrectionSettingsService correctionSettingsService;
	}
}
