/*
 * Turns a film-strip item's processing and export state into bindable status, visibility and
 * tooltip values. Status combines three inputs in priority order: a skip decision on the item, the
 * live export state from a per-item controller obtained from the export status service, and
 * finally the item's own processing status. Every other status property is derived from Status.
 * Change events from the controller, the item and its current source all lead to UpdateStatus,
 * which raises the notifications through the dispatcher. The source subscription is swapped
 * whenever the item reports a new source, and Cleanup detaches every handler.
 */
using System.ComponentModel;
using System.Linq;

using PelveNex;
using PelveNex.DataBinding.Extensions;
using PelveNex.Interfaces;
using PelveNex.ViewModel;

using Solvanex.Export.Interfaces.ExportStatus;

using LandeZa.OpticsPro.Helper;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Properties;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.FilmStrip.ViewModels
{
	public class ExportStatusViewModel : ViewModelBase
	{
		#region Fields

		private readonly IDispatcherHelper dispatcherHelper;
		private readonly IExportStatusController exportStatusController;
		private readonly IDopItem dopItem;

		/// <summary>
		/// Cached copy of the item's source, kept so the handlers attached to it can be detached
		/// from that same object after the item moves to another source.
		/// </summary>
		private IDopSource source;
		/// <summary>
		/// Set only through UpdateVisibility; it starts false, so IsVisible is false until the
		/// owner enables display.
		/// </summary>
		private bool canDisplay;

		#endregion

		#region (De)Construction

		internal ExportStatusViewModel([NotNull]IDopItem dopItem, [NotNull]IExportStatusService exportStatusService, [NotNull]IDispatcherHelper dispatcherHelper)
		{
			this.dopItem = dopItem;
			// Read before RegisterSourceEvents runs, since that method subscribes to whatever this
			// field holds; it may be null, which the register and unregister helpers tolerate.
			source = dopItem.Source;
			
			// One controller per item; its ExportStatus overrides the item's own processing status
			// while the export is waiting or in progress.
			exportStatusController = exportStatusService.GetController(dopItem);
			this.dispatcherHelper = dispatcherHelper;
			
			RegisterEvents();
			RegisterSourceEvents();
		}

		public override void Cleanup()
		{
			base.Cleanup();
			// Detaches from the source currently held in the field, which after any
			// OnSourceChanged is the latest source rather than the one seen at construction.
			UnregisterSourceEvents();
			UnregisterEvents();
		}

		#endregion

		#region Public properties
		
		public BatchStatus Status
		{
			get
			{
				var dopInputItem = dopItem as IDopInputItem;
				var shouldProcess = dopInputItem == null
					? ShouldProcess.Yes
					: dopInputItem.ShouldProcess;
				// A rejected item that can process reports SKIP before the export state is
				// consulted. A non-input item counts as ShouldProcess.Yes.
				if (shouldProcess == ShouldProcess.No && dopItem.CanProcess)
					return BatchStatus.ProcessSkipped;

				// Example: an item that is not skipped and whose controller reports InProgress
				// shows Processing even if its ProcessingStatus is still ReadyToProcess; any other
				// export state falls through to the item's own status.
				switch (exportStatusController.ExportStatus)
				{
					case ExportStatus.Waiting:
						return BatchStatus.ProcessWaiting;
					case ExportStatus.InProgress:
						return BatchStatus.Processing;
					default:
						return dopItem.ProcessingStatus;
				}
			}
		}

		public bool IsVisible
		{
			get 
			{
				// Read once, because each read of Status re-evaluates the skip check and the
				// controller.
				var status = Status;
				return canDisplay && status != BatchStatus.ProcessSkipped && status != BatchStatus.ReadyToProcess; 
			}
		}

		public string ToolTip
		{
			get
			{
				switch (Status)
				{
					case BatchStatus.CannotProcess:
						return CannotProcessReasonHelper.Instance.GetLocalizedMessage((IDopInputItem)dopItem);
					case BatchStatus.ReadyToProcess:
						return Resources.ProcessingToProcess;
					case BatchStatus.Processing:
						return Resources.BatchProcessing;
					case BatchStatus.ProcessDone:
						return Resources.BatchProcessed;
					case BatchStatus.ProcessError:
						return Resources.BatchError_Generic;
					case BatchStatus.ProcessSkipped:
						return Resources.BatchError_Skip;
					case BatchStatus.ProcessOutOfDate:
						return Resources.TipProcessingProcessedToUpdate;
					case BatchStatus.ProcessWaiting:
						return Resources.BatchIdle;
					// Statuses without a case of their own get the generic no-process text.
					default:
						return Resources.BatchNoToProcess;
				}
			}
		}

		/// <summary>
		/// Uses the same Yes default as the skip check inside Status, so a non-input item never
		/// reports No.
		/// </summary>
		public ShouldProcess ShouldProcess
		{
			get
			{
				var dopInputItem = dopItem as IDopInputItem;
				return dopInputItem == null
					? ShouldProcess.Yes
					: dopInputItem.ShouldProcess;
			}
		}

		public bool CanProcess
		{
			get { return Status != BatchStatus.CannotProcess; }
		}

		public bool IsDone
		{
			get { return Status == BatchStatus.ProcessDone; }
		}

		public bool IsWaiting
		{
			get { return Status == BatchStatus.ProcessWaiting; }
		}

		public bool IsExporting
		{
			get { return Status == BatchStatus.Processing; }
		}

		public bool HasErrors
		{
			get { return Status == BatchStatus.ProcessError; }
		}

		public string Errors
		{
			// Joins the item's errors one per line; a null list gives an empty string rather than
			// null.
			get { return dopItem.Errors == null ? string.Empty : string.Join("\n", dopItem.Errors); }
		}

		#endregion

		#region Public methods

		public void UpdateVisibility(bool newCanDisplay)
		{
			if (canDisplay != newCanDisplay)
			{
				canDisplay = newCanDisplay;
				RaisePropertyChanged(() => IsVisible);
			}
		}
		
		#endregion
		
		#region Private methods

		private void UpdateStatus()
		{
			// All nine notifications are queued together through DispatchAsync rather than raised
			// on the thread that fired the triggering event.
			dispatcherHelper.DispatchAsync(() =>
				{
					RaisePropertyChanged(() => Status);
					RaisePropertyChanged(() => IsVisible);
					RaisePropertyChanged(() => ShouldProcess);
					RaisePropertyChanged(() => ToolTip);
					RaisePropertyChanged(() => CanProcess);
					RaisePropertyChanged(() => IsDone);
					RaisePropertyChanged(() => IsWaiting);
					RaisePropertyChanged(() => IsExporting);
					RaisePropertyChanged(() => HasErrors);
				});
		}

		private void RegisterEvents()
		{
			exportStatusController.ExportStatusChanged += OnExportStatusChanged;
			dopItem.PropertyChanged += OnPropertyChanged;
			dopItem.SourceChanged += OnSourceChanged;
		}

		private void UnregisterEvents()
		{
			exportStatusController.ExportStatusChanged -= OnExportStatusChanged;
			dopItem.PropertyChanged -= OnPropertyChanged;
			dopItem.SourceChanged -= OnSourceChanged;
		}

		private void RegisterSourceEvents()
		{
			if (source != null)
				source.AvailabilityChanged += OnAvailabilityChanged;
			var singleSource = source as IDopSingleSource;
			if (singleSource != null)
				singleSource.MetadataChanged += OnDopItemMetadataChanged;
		}

		private void UnregisterSourceEvents()
		{
			if (source != null)
				source.AvailabilityChanged -= OnAvailabilityChanged;
			var singleSource = source as IDopSingleSource;
			if (singleSource != null)
				singleSource.MetadataChanged -= OnDopItemMetadataChanged;
		}

		private void OnExportStatusChanged(IExportStatusController sender, ExportStatus status)
		{
			UpdateStatus();
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these four item properties feed Status; other property changes are ignored. The
			// names come from expressions, so they follow renames of the interface members.
			if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopInputItem>(x => x.ShouldProcess)
				|| e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopInputItem>(x => x.CannotProcessReason)
				|| e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopItem>(x => x.ProcessingStatus)
				|| e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopItem>(x => x.CanProcess))
				UpdateStatus();
		}

		private void OnSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
		{
			// A repeat notification for the source already held changes nothing; otherwise
			// handlers move from the old source to the new one before availability is
			// re-evaluated.
			if (!ReferenceEquals(newSource, source))
			{
				UnregisterSourceEvents();
				
				source = newSource;
				
				RegisterSourceEvents();
				// A new source is treated like an availability change, because it can make the
				// item processable or not.
				OnAvailabilityChanged();
			}
		}

		private void OnAvailabilityChanged()
		{
			// Example: an item at CannotProcess whose CanProcess now reads true is set to
			// ReadyToProcess, and one still unable to process gets CannotProcess written back. No
			// UpdateStatus call is made on this branch; the refresh relies on the item's
			// PropertyChanged for ProcessingStatus, which OnPropertyChanged listens for.
			if (dopItem.ProcessingStatus == BatchStatus.CannotProcess)
			{
				var newStatus = dopItem.CanProcess ? BatchStatus.ReadyToProcess : BatchStatus.CannotProcess;
				dopItem.ProcessingStatus = newStatus;
			}
			else
				UpdateStatus();
		}

		private void OnDopItemMetadataChanged(IDOPMetadata metadata)
		{
			UpdateStatus();
		}
		#endregion
	}
}
