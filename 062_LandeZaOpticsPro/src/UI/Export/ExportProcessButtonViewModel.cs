/*
 * Exposes export-queue statistics to a button view as bindable values: counts, percent progress,
 * the current error and a summed elapsed time. The constructor subscribes to count and progress
 * events on the statistics object and to the popup controller's visibility event. Each handler
 * raises change notifications for the properties that depend on what changed. A one-second timer
 * runs only while exports remain pending and re-announces ElapsedTime so the view refreshes it.
 * Cleanup disposes the timer and removes every subscription the constructor made.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Solvanex.Export.Interfaces.Queue;
using Solvanex.Mvvm.Commands;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.Export
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ExportProcessButtonViewModel : ViewModelBase, IExportProcessButtonViewModel, ISharedModule, IModuleBase, IExtension
	{
		/// <summary>
		/// Timer period in milliseconds, giving one ElapsedTime refresh per second while exports
		/// are pending.
		/// </summary>
		private const double UpdateTimerInterval = 1000.0;

		private readonly IExportQueueStatistics exportQueueStatistics;

		private readonly Timer updateElapsedTimeTimer;

		private readonly IExportQueuePopupController exportQueuePopupController;

		[ImportingConstructor]
		public ExportProcessButtonViewModel(IExportQueueStatistics exportQueueStatistics, IExportQueuePopupController exportQueuePopupController)
		{
			if (exportQueueStatistics == null)
			{
				throw new ArgumentNullException("exportQueueStatistics");
			}
			if (exportQueuePopupController == null)
			{
				throw new ArgumentNullException("exportQueuePopupController");
			}
			this.exportQueueStatistics = exportQueueStatistics;
			this.exportQueuePopupController = exportQueuePopupController;
			// A System.Timers.Timer built this way starts disabled; OnNumberOfExportChanged
			// enables it once the done count is below the total.
			updateElapsedTimeTimer = new Timer(UpdateTimerInterval);
			updateElapsedTimeTimer.Elapsed += OnTimerElapsed;
			ShowProcessDetailsCommand = new RelayCommand<UIElement>(ShowProcessDetails);
			RegisterEvents();
		}

		public override void Cleanup()
		{
			// Stops the ticks, then detaches the handlers so the statistics object and popup
			// controller no longer call into this instance.
			updateElapsedTimeTimer.Dispose();
			UnregisterEvents();
			base.Cleanup();
		}

		public ICommand ShowProcessDetailsCommand { get; private set; }

		public bool IsProcessDetailsVisible { get; private set; }

		public uint TotalExportsCount => exportQueueStatistics.TotalExportsCount;

		public uint DoneExportsCount => exportQueueStatistics.DoneExportsCount;

		public uint ProcessingErrorsCount => exportQueueStatistics.ProcessingErrorsCount;

		public TimeSpan ElapsedTime
		{
			get
			{
				// Sums only progressions that are decorators wrapping an ITimedProgression, and
				// ignores any other entries. An empty sequence gives TimeSpan.Zero. For example,
				// wrapped timed progressions at 3 s and 5 s give 8 s.
				return exportQueueStatistics.ExportProgressions
					.OfType<IDecorator<IProgression>>()
					.Select(p => p.Decorated)
					.OfType<ITimedProgression>()
					.Aggregate(TimeSpan.Zero, (t1, t2) => t1 + t2.ElapsedTime);
			}
		}

		/// <summary>
		/// Stays visible after completion if errors occurred. For example, 4 of 4 done with 1 error
		/// still shows progress.
		/// </summary>
		public bool IsProgressVisible => DoneExportsCount < TotalExportsCount || ProcessingErrorsCount != 0;

		/// <summary>
		/// Scales to a percentage, so Current 0.25 becomes 25; MaxProgression below is scaled the
		/// same way.
		/// </summary>
		public double CurrentProgression => exportQueueStatistics.Progress.Current * 100.0;

		public double MinProgression => 0.0;

		public double MaxProgression => exportQueueStatistics.Progress.Maximum * 100.0;

		public Exception Error => exportQueueStatistics.Progress.Error;

		private void RegisterEvents()
		{
			exportQueueStatistics.NumberOfExportChanged += OnNumberOfExportChanged;
			exportQueueStatistics.Progress.ProgressionMaximumChanged += OnProgressionMaximumChanged;
			exportQueueStatistics.Progress.ProgressionCurrentChanged += OnProgressionCurrentChanged;
			exportQueueStatistics.Progress.ProgressionStatusChanged += OnProgressionStatusChanged;
			exportQueuePopupController.VisibilityChanged += ExportQueuePopupVisibilityChanged;
		}

		private void UnregisterEvents()
		{
			exportQueuePopupController.VisibilityChanged -= ExportQueuePopupVisibilityChanged;
			exportQueueStatistics.NumberOfExportChanged -= OnNumberOfExportChanged;
			exportQueueStatistics.Progress.ProgressionMaximumChanged -= OnProgressionMaximumChanged;
			exportQueueStatistics.Progress.ProgressionCurrentChanged -= OnProgressionCurrentChanged;
			exportQueueStatistics.Progress.ProgressionStatusChanged -= OnProgressionStatusChanged;
		}

		private void ExportQueuePopupVisibilityChanged(bool isVisible)
		{
			IsProcessDetailsVisible = isVisible;
			RaisePropertyChanged(() => IsProcessDetailsVisible);
		}

		private void ShowProcessDetails(UIElement sender)
		{
			exportQueuePopupController.ToggleVisibility(sender);
		}

		private void OnNumberOfExportChanged()
		{
			// The timer runs only while some exports are unfinished. When the done count reaches
			// the total it is stopped.
			if (DoneExportsCount < TotalExportsCount)
			{
				if (!updateElapsedTimeTimer.Enabled)
				{
					updateElapsedTimeTimer.Enabled = true;
				}
			}
			else
			{
				updateElapsedTimeTimer.Enabled = false;
			}
			// A change in count can also change the error, the visibility and the current
			// progress, so all of them are re-announced.
			RaisePropertiesChanged(new Expression<Func<object>>[]
			{
				() => TotalExportsCount,
				() => DoneExportsCount,
				() => ProcessingErrorsCount,
				() => Error,
				() => IsProgressVisible,
				() => CurrentProgression
			});
		}

		private void OnProgressionMaximumChanged(IProgression sender, double value)
		{
			RaisePropertyChanged(() => MaxProgression);
		}

		private void OnProgressionCurrentChanged(IProgression sender, double value)
		{
			// A progress step can come with a new error, so the error values are refreshed along
			// with the percentage.
			RaisePropertiesChanged(new Expression<Func<object>>[]
			{
				() => Error,
				() => ProcessingErrorsCount,
				() => CurrentProgression
			});
		}

		private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus status)
		{
			RaisePropertyChanged(() => Error);
		}

		private void OnTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Disabling during the notification keeps another Elapsed tick from overlapping this
			// one. Re-enabling starts a fresh one-second interval. The notification is raised on
			// the timer's thread-pool thread.
			updateElapsedTimeTimer.Enabled = false;
			RaisePropertyChanged(() => ElapsedTime);
			updateElapsedTimeTimer.Enabled = true;
		}
	}
}
