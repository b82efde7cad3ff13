/*
 * Opens and closes the export-queue popup anchored to a toolbar button. ToggleVisibility either
 * closes the open popup or builds a new one from the factory, binds a fresh
 * ExportProcessPopupViewModel over the queue and its statistics, positions it and opens it. Opened
 * and Closed handlers track the popup: while it is open they watch the anchor's visibility, and on
 * close they detach themselves and clean up the view model; each change is reported through
 * VisibilityChanged. Queue count changes, the main window's extern mouse wheel and
 * ShowExportQueuePopupMessage are subscribed in the constructor and released in Dispose.
 */
namespace Solvanex.Export
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Composition;
	using System.Windows;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Threading;

	using Solvanex.Export.Interfaces.Queue;
	using Solvanex.Export.ViewModels;
	using Solvanex.Export.Views;

	using LandeZa.OpticsPro.Interfaces;
	using LandeZa.OpticsPro.Interfaces.MainWindow;

	using PelveNex.Extensibility;
	using PelveNex.Helpers;
	using PelveNex.Interfaces;
	using PelveNex.ViewModel;

	using GalaSoft.MvvmLight.Messaging;

	using PostSharp.Patterns.Contracts;

	/// <summary>
	/// Defines the instance controlling the <see cref="ExportQueuePopup"/> displayed on the toolbar export list button (down arrow).
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ExportQueuePopupController : IExportQueuePopupController
	{
		#region Private fields

		/// <summary>
		/// Right edge of the popup lands this far right of the button's left edge: a popup 300 wide
		/// gets 28 - 300 = -272.
		/// </summary>
		private const int ButtonOffset = 28;
		private readonly IExportQueue exportQueue;
		private readonly IExportQueueStatistics exportQueueStatistics;
		private readonly IMainWindowService mainWindowService;
		private readonly Lazy<IFilmStripVisualController> filmStripVisualController;
		private readonly IExportQueuePopupFactory exportQueuePopupFactory;
		private readonly IDispatcherHelper dispatcherHelper;
		/// <summary>
		/// Most recently created popup; replaced at each opening.
		/// </summary>
		private IExportQueuePopup popup;

		#endregion

		#region Constructors

		/// <summary>
		/// Composition entry point; uses the shared DispatcherHelper.Instance.
		/// </summary>
		[ImportingConstructor]
		public ExportQueuePopupController(IExportQueue exportQueue, IExportQueueStatistics exportQueueStatistics, IMainWindowService mainWindowService, Lazy<IFilmStripVisualController> filmStripVisualController, IExportQueuePopupFactory exportQueuePopupFactory)
			: this(exportQueue, exportQueueStatistics, mainWindowService, filmStripVisualController, exportQueuePopupFactory, DispatcherHelper.Instance)
		{ }

		/// <summary>
		/// Allows another dispatcher helper to be injected.
		/// </summary>
		internal ExportQueuePopupController([NotNull] IExportQueue exportQueue, [NotNull] IExportQueueStatistics exportQueueStatistics, [NotNull] IMainWindowService mainWindowService, [NotNull] Lazy<IFilmStripVisualController> filmStripVisualController, [NotNull] IExportQueuePopupFactory exportQueuePopupFactory, [NotNull] IDispatcherHelper dispatcherHelper)
		{
			this.exportQueue = exportQueue;
			this.exportQueueStatistics = exportQueueStatistics;
			this.mainWindowService = mainWindowService;
			this.filmStripVisualController = filmStripVisualController;
			this.exportQueuePopupFactory = exportQueuePopupFactory;
			this.dispatcherHelper = dispatcherHelper;

			this.RegisterEvents();
		}

		#endregion

		#region Events

		public event VisibilityChangedHandler VisibilityChanged;

		#endregion

		#region Public methods

		public void Dispose()
		{
			this.UnregisterEvents();
		}

		public void ToggleVisibility([NotNull] UIElement placement)
		{
			// If the popup is visible, closes it
			if ((this.popup != null) && this.popup.IsOpen)
			{
				// Closing is queued through the dispatcher helper, and no new popup is built.
				this.dispatcherHelper.DispatchAsync(() =>
				{
					this.popup.IsOpen = false;
				});
				return;
			}

			// If not, creates and opens it
			var exportProcessPopupViewModel = new ExportProcessPopupViewModel(this.exportQueue, this.exportQueueStatistics);

			// A new popup is created each time; the previous one detached its handlers when it
			// closed.
			this.popup = this.exportQueuePopupFactory.Create();

			this.popup.Opened += this.PopupVisibilityChanged;
			this.popup.Closed += this.PopupVisibilityChanged;
			this.popup.DataContext = exportProcessPopupViewModel; // must be set before setting the placement target
			this.popup.PlacementTarget = placement;

			// Compute the horizontal offset in order for the popup tooltip to fit inside the screen
			var maxOffset = double.MinValue;
			// Without a presentation source, maxOffset stays at double.MinValue and Math.Max picks
			// ButtonOffset - Width.
			if (PresentationSource.FromVisual(placement) != null)
			{
				var buttonScreenLocation = placement.PointToScreen(new Point(0, 0));
				var screenBounds = System.Windows.Forms.Screen.GetBounds(new System.Drawing.Point((int)buttonScreenLocation.X, (int)buttonScreenLocation.Y));

				// Zero or negative distance to the screen's left edge: a button at x = 100 on a
				// screen starting at 0 gives -100, and with width 300 Math.Max(-272, -100) = -100
				// keeps the popup on screen.
				maxOffset = screenBounds.Left - buttonScreenLocation.X;
			}

			// Never place the popup in top of the x button, as it is a more user friendly behaviour.
			this.popup.HorizontalOffset = SystemParameters.MenuDropAlignment ? 0 : Math.Max(ButtonOffset - this.popup.Width, maxOffset);
			// Placed below the button when the film strip is undocked, above it otherwise.
			this.popup.Placement = this.filmStripVisualController.Value.IsUndocked ? PlacementMode.Bottom : PlacementMode.Top;

			this.popup.IsOpen = true;
			// With Control and Shift held, the popup stays open.
			if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
			{
				this.popup.StaysOpen = true;
			}

			exportProcessPopupViewModel.IsInitialized = true;
		}

		#endregion

		#region Private Methods

		private void PopupVisibilityChanged(object sender, EventArgs e)
		{
			var exportQueuePopup = sender as IExportQueuePopup;

			if (exportQueuePopup != null)
			{
				// On close, handlers are detached so the discarded popup keeps no link to this
				// controller.
				if (!exportQueuePopup.IsOpen)
				{
					if (exportQueuePopup.PlacementTarget != null)
					{
						exportQueuePopup.PlacementTarget.IsVisibleChanged -= this.OnPlacementTargetIsVisibleChanged;
					}

					exportQueuePopup.Opened -= this.PopupVisibilityChanged;
					exportQueuePopup.Closed -= this.PopupVisibilityChanged;

					var viewModel = exportQueuePopup.DataContext as ViewModelBase;
					if (viewModel != null)
					{
						viewModel.Cleanup();
					}
				}
				else if (exportQueuePopup.PlacementTarget != null)
				{
					// While open, hiding the anchor closes the popup.
					exportQueuePopup.PlacementTarget.IsVisibleChanged += this.OnPlacementTargetIsVisibleChanged;
				}

				this.RaiseVisibilityChanged(exportQueuePopup.IsOpen);
			}
		}

		private void OnPlacementTargetIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Setting IsOpen to false raises Closed, which runs the cleanup in
			// PopupVisibilityChanged.
			if (!(bool)e.NewValue && this.popup.IsOpen)
			{
				this.popup.IsOpen = false;
			}
		}

		private void RaiseVisibilityChanged(bool isOpen)
		{
			VisibilityChangedHandler handler = this.VisibilityChanged;
			if (handler != null)
			{
				handler(isOpen);
			}
		}

		private void RegisterEvents()
		{
			this.exportQueueStatistics.NumberOfExportChanged += this.ClosePopupSync;
			this.mainWindowService.ExternMouseWheel += this.OnExternMouseWheel;
			Messenger.Default.Register<ShowExportQueuePopupMessage>(this, this.ShowExportQueuePopup);
		}

		private void ShowExportQueuePopup(ShowExportQueuePopupMessage showExportQueuePopupMessage)
		{
			// Does nothing until a first ToggleVisibility has set an anchor; reuses the last one.
			if (this.popup != null && this.popup.PlacementTarget != null)
			{
				this.ToggleVisibility(this.popup.PlacementTarget);
			}
		}

		private void UnregisterEvents()
		{
			Messenger.Default.Unregister<ShowExportQueuePopupMessage>(this, this.ShowExportQueuePopup);
			this.exportQueueStatistics.NumberOfExportChanged -= this.ClosePopupSync;
			this.mainWindowService.ExternMouseWheel -= this.OnExternMouseWheel;
		}

		/// <summary>
		/// Disables mouse events when the popup is opened
		/// </summary>
		private void OnExternMouseWheel(System.Windows.Forms.MouseEventArgs mouseArgs, HandledEventArgs handledEventArgs)
		{
			// The OR keeps a Handled state set by earlier handlers.
			handledEventArgs.Handled = handledEventArgs.Handled || (this.popup != null && this.popup.IsOpen);
		}

		private void ClosePopup()
		{
			// The popup is closed only once the queue holds no jobs.
			if ((this.popup != null) && this.popup.IsOpen && (this.exportQueueStatistics.TotalExportsCount ==0))
			{
				this.popup.IsOpen = false;
			}
		}

		private void ClosePopupSync()
		{
			// NumberOfExportChanged can come from the thread running a job, so ClosePopup is
			// queued through the dispatcher helper.
			this.dispatcherHelper.DispatchAsync(this.ClosePopup);
		}

		#endregion
	}
}
