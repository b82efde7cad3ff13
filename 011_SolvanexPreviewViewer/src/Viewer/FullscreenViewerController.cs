/*
 * Drives a maximized preview window that follows the primary selection. InitService subscribes to
 * selection changes, and each change sets Source; when the item really differs, Source pushes it
 * into the open window's view model and then raises SourceChanged. Setting IsVisible to true opens
 * a new window owned by the main window, but only while CanShow holds. Setting it to false, or
 * closing the window, tears the window down. Each real visibility change raises VisibilityChanged.
 * While the window is open, the customize service's context-changed event is switched off, and
 * CloseService removes the selection subscription.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;

using Solvanex.Interfaces.Image.Metadata;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Preview.Scheduler;
using Solvanex.Preview.Viewer.Image;
using Solvanex.Preview.Viewer.Properties;
using Solvanex.Preview.Viewer.View;
using Solvanex.Preview.Viewer.ViewModel;
using Solvanex.UI.Commands;
using Solvanex.Viewer;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Viewport;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Interfaces.Viewer;

using PelveNex;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.Viewer
{
    /// <summary>
    /// Exported as a single shared IService, so the window, Source and visibility state live in one
    /// instance.
    /// </summary>
    [Export(typeof(IService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class FullscreenViewerController : IFullscreenViewerController
	{
        /// <summary>
        /// Static, so both image factories and every PreviewWindowViewModel created later use this
        /// one ProcessingScheduler, even across instances.
        /// </summary>
        private static readonly ProcessingScheduler Scheduler = new ProcessingScheduler();

        private readonly ICustomizeContextService customizeContextService;

        private readonly IMainWindowService mainWindowService;

        private readonly IDopSelectionManager selectionManager;

        private readonly ICorrectedImageFactory correctedImageFactory;

        /// <summary>
        /// A second ICorrectedImageFactory; the importing constructor fills it with a
        /// ComparisonImageFactory that also takes the correction settings service.
        /// </summary>
        private readonly ICorrectedImageFactory comparisonImageFactory;

        /// <summary>
        /// Handed to each view model; its SourceImage is set to null when the window closes.
        /// </summary>
        private readonly ISourceImageProvider sourceImageProvider;

        private readonly IViewportController viewportController;

        private readonly Settings settings;

        private readonly ICoordinatesConverterFactory coordinatesConverterFactory;

        private readonly IMouseCaptureService mouseCaptureService;

        private readonly IBaseCommand toggleFullscreenViewerVisibilityCommand;

        private readonly IBaseCommand removeImageCommand;

        /// <summary>
        /// Used to read the window's DataContext synchronously through the dispatcher before the
        /// view model is updated.
        /// </summary>
        private readonly IDispatcherHelper dispatcherHelper;

        /// <summary>
        /// Imported under TransformDispatcherThread and only passed on to the view model.
        /// </summary>
        private readonly IDispatcherHelper transformDispatcher;

        private readonly IEventsQueue eventsQueue;

        private readonly ISourceImageFactory sourceImageFactory;

        private readonly IPreviewSourceFactory previewSourceFactory;

        private readonly ICorrectedPreviewCache previewCache;

        private readonly IDialogHelper dialogHelper;

        private readonly IBaseCommand nextImageCommand;

        private readonly ICursorsHelper cursorsHelper;

        private readonly IPreviewService previewService;

        private readonly IUISettings uiSettings;

        /// <summary>
        /// Null whenever no window is open; UpdateDisplayedImageIfNeeded returns early in that
        /// case.
        /// </summary>
        private PreviewWindow previewWindow;

        /// <summary>
        /// Follows the selection even while hidden, so a newly opened window starts on the
        /// currently selected item.
        /// </summary>
        private IDopItem source;

        private bool isVisible;

        /// <summary>
        /// Builds the concrete factories, provider, viewport controller and converter factory
        /// itself, then forwards them with Settings.Default and the DispatcherHelper singleton to
        /// the internal constructor.
        /// </summary>
        [ImportingConstructor]
        public FullscreenViewerController(
            IMainWindowService mainWindowService,
            IDopSelectionManager selectionManager,
            IPreviewSourceFactory previewSourceFactory,
            IPreviewService previewService,
            ICorrectionSettingsService correctionSettingsService,
            IThumbnailService thumbnailService,
            IMouseCaptureService mouseCaptureService,
            ICustomizeContextService customizeContextService,
            [Import("ToggleFullscreenViewerVisibilityCommand", typeof(BaseCommand))]
            IBaseCommand toggleFullscreenViewerVisibilityCommand,
            [Import("RemoveImageCommand", typeof(BaseCommand))]
            IBaseCommand removeImageCommand,
            [Import(typeof(TransformDispatcherThread))]
            IDispatcherHelper transformDispatcher,
            IEventsQueue eventsQueue,
            [ImportMany]
            IEnumerable<IMetadataFactory> metadataFactories,
            ICorrectedPreviewCache previewCache,
            IDialogHelper dialogHelper,
            [Import("NextImageCommand", typeof(BaseCommand))]
            IBaseCommand nextImageCommand,
            ICursorsHelper cursorsHelper,
            IUISettings uiSettings)
            : this(mainWindowService,
                selectionManager,
                customizeContextService,
                previewService,
                new CorrectedImageFactory(previewService, Scheduler),
                new ComparisonImageFactory(previewService, Scheduler, correctionSettingsService),
                new SourceImageProvider(),
                new ViewportController(),
                SingletonProviderBase<DispatcherHelper>.Instance,
                Settings.Default,
                mouseCaptureService,
                transformDispatcher,
                new CoordinatesConverterFactory(),
                toggleFullscreenViewerVisibilityCommand,
                removeImageCommand,
                eventsQueue,
                new SourceImageFactory(previewSourceFactory, correctionSettingsService, thumbnailService, metadataFactories),
                previewSourceFactory,
                previewCache,
                dialogHelper,
                nextImageCommand,
                cursorsHelper,
                uiSettings)
        {
        }

        /// <summary>
        /// Takes every collaborator from outside; the NotNull contracts reject a null argument.
        /// </summary>
        internal FullscreenViewerController(
            [NotNull] IMainWindowService mainWindowService,
            [NotNull] IDopSelectionManager selectionManager, 
            [NotNull] ICustomizeContextService customizeContextService,
            [NotNull] IPreviewService previewService,
            [NotNull] ICorrectedImageFactory correctedImageFactory,
            [NotNull] ICorrectedImageFactory comparisonImageFactory,
            [NotNull] ISourceImageProvider sourceImageProvider,
            [NotNull] IViewportController viewportController,
            [NotNull] IDispatcherHelper dispatcherHelper,
            [NotNull] Settings settings,
            [NotNull] IMouseCaptureService mouseCaptureService,
            [NotNull] IDispatcherHelper transformDispatcher,
            [NotNull] ICoordinatesConverterFactory coordinatesConverterFactory,
            [NotNull] IBaseCommand toggleFullscreenViewerVisibilityCommand,
            [NotNull] IBaseCommand removeImageCommand,
            [NotNull] IEventsQueue eventsQueue,
            [NotNull] ISourceImageFactory sourceImageFactory,
            [NotNull] IPreviewSourceFactory previewSourceFactory,
            [NotNull] ICorrectedPreviewCache previewCache,
            [NotNull] IDialogHelper dialogHelper,
            [NotNull] IBaseCommand nextImageCommand,
            [NotNull] ICursorsHelper cursorsHelper,
            [NotNull] IUISettings uiSettings)
		{
			this.mainWindowService = mainWindowService;
			this.selectionManager = selectionManager;
            this.customizeContextService = customizeContextService;
            this.previewService = previewService;
            this.correctedImageFactory = correctedImageFactory;
            this.comparisonImageFactory = comparisonImageFactory;
            this.sourceImageProvider = sourceImageProvider;
			this.viewportController = viewportController;
			this.settings = settings;
			this.mouseCaptureService = mouseCaptureService;
			this.coordinatesConverterFactory = coordinatesConverterFactory;
			this.toggleFullscreenViewerVisibilityCommand = toggleFullscreenViewerVisibilityCommand;
			this.removeImageCommand = removeImageCommand;
            this.dispatcherHelper = dispatcherHelper;
			this.transformDispatcher = transformDispatcher;
            this.eventsQueue = eventsQueue;
            this.sourceImageFactory = sourceImageFactory;
            this.previewSourceFactory = previewSourceFactory;
            this.previewCache = previewCache;
            this.dialogHelper = dialogHelper;
            this.nextImageCommand = nextImageCommand;
            this.cursorsHelper = cursorsHelper;
            this.uiSettings = uiSettings;
        }

        public event System.Action<bool> VisibilityChanged;

        public event System.Action<IDopItem> SourceChanged;

		/// <summary>
		/// Showing needs all four conditions: no dialog open, the ExternalViewerEnabled setting on,
		/// a selected item, and that item able to be processed.
		/// </summary>
		public bool CanShow
		{
            get
            {
			    return !dialogHelper.IsDialogOpened && settings.ExternalViewerEnabled && Source != null && Source.CanProcess;
            }
		}

		public bool IsVisible
		{
            get
            {
                return isVisible;
            }

			set
			{
                // A request to show is turned down when CanShow is false; for example, setting
                // true while a dialog is open yields false, which does nothing if the viewer is
                // already hidden.
                var shouldBeVisible = value && CanShow;

                // Only a real change calls ToggleVisibility, so setting true twice never opens a
                // second window.
                if (IsVisible != shouldBeVisible)
				{
                    isVisible = shouldBeVisible;
                    ToggleVisibility();
				}
			}
		}

		public void InitService()
		{
			RegisterEvents();
		}

		public bool CanCloseService()
		{
			return true;
		}

        public void CloseService()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Used only inside this class; the selection handler writes it, and reading it drives
        /// CanShow and the events.
        /// </summary>
        private IDopItem Source
        {
            get
            {
                return source;
            }

            set
            {
                // Setting the same item again skips both the view-model update and SourceChanged.
                if (source != value)
                {
                    source = value;

                    // The window is updated before listeners are told, so a SourceChanged handler
                    // sees the new item already on screen.
                    UpdateDisplayedImageIfNeeded();

                    RaiseSourceChanged();
                }
            }
        }

        private void ToggleVisibility()
        {
            // The context-changed event is turned off while the viewer is shown and back on when
            // it is hidden.
            customizeContextService.IsContextChangedEventEnabled = !IsVisible;

            if (IsVisible)
            {
                // A new window and view model are made on every show; nothing is reused from an
                // earlier show.
                previewWindow = new PreviewWindow();
                previewWindow.Owner = mainWindowService.MainWindow;
                var viewModel = CreatePreviewWindowViewModel();
                previewWindow.DataContext = viewModel;
                // The layers' keys (zoom, ratings, pick/reject/untag, info, help) act on the whole
                // window.
                foreach (var binding in viewModel.InputBindings)
                {
                    previewWindow.InputBindings.Add(binding);
                }
                previewWindow.Closed += OnPreviewWindowClosed;

                dialogHelper.TryShow(() => previewWindow);

                // Maximized after TryShow is called, so the window appears full-size over its
                // owner.
                previewWindow.WindowState = WindowState.Maximized;
            }
            else
            {
                // Leaving the review (F12, the toolbar's close) closes its window;
                // OnPreviewWindowClosed cleans up.
                previewWindow?.Close();
            }

			// Raised on both the show and the hide path, carrying the new IsVisible value.
			RaiseVisibilityChanged();
		}

        /// <summary>
        /// This writes the property, so ToggleVisibility runs and VisibilityChanged is raised only
        /// when the viewer was still marked visible.
        /// </summary>
        private void OnPreviewWindowClosed(object sender, System.EventArgs e)
        {
            // The handler is removed first, so this window cannot call back here again once it is
            // closed.
            previewWindow.Closed -= OnPreviewWindowClosed;

            (previewWindow.DataContext as PelveNex.ViewModel.ViewModelBase)?.Cleanup();

            // The source image is dropped so a later window does not start from this window's
            // image.
            sourceImageProvider.SourceImage = null;

            // previewWindow is nulled before IsVisible is set to false, so the ToggleVisibility
            // that follows finds no window and does not call Close on a window that has already
            // closed.
            previewWindow = null;
            IsVisible = false;
        }

        private void UpdateDisplayedImageIfNeeded()
        {
            if (previewWindow == null)
                return;

            PreviewWindowViewModel viewModel = null;

            // The view model is read through the dispatcher synchronously at Normal priority, so
            // viewModel is assigned before it is used below.
            dispatcherHelper.DispatchSync(() =>
                                          {
                                              viewModel = (PreviewWindowViewModel)previewWindow.DataContext;
                                          },
                                          DispatcherPriority.Normal);

            // An item that cannot be processed clears the view model's source instead of leaving
            // the previous image on screen.
            if (source != null && source.CanProcess)
            {
                try
                {
                    // Assigning Source loads the image; a LoadImageException is logged and
                    // swallowed, so the viewer stays open and SourceChanged is still raised.
                    viewModel.Source = source;
                }
                catch (LoadImageException e)
                {
                    Log.Helper.Image().Error(e, "The WPF viewer cannot load the image {0}.", source.Name);
                }
            }
            else
            {
                // This also covers a null selection, which leaves the window open and showing
                // nothing.
                viewModel.Source = null;
            }
        }

        private PreviewWindowViewModel CreatePreviewWindowViewModel()
        {
            // The view model starts with the current source, so the window shows the selected item
            // without waiting for the next selection change.
            return new PreviewWindowViewModel(correctedImageFactory,
                                              comparisonImageFactory,
                                              sourceImageProvider,
                                              viewportController,
                                              mouseCaptureService,
                                              previewService,
                                              coordinatesConverterFactory,
                                              toggleFullscreenViewerVisibilityCommand,
                                              removeImageCommand,
                                              transformDispatcher,
                                              dispatcherHelper,
                                              eventsQueue,
                                              sourceImageFactory,
                                              Scheduler,
                                              previewSourceFactory,
                                              previewCache,
                                              nextImageCommand,
                                              cursorsHelper,
                                              uiSettings)
                   {
                       Source = source
                   };
        }

        private void RaiseSourceChanged()
		{
			// Passes the current Source, which can be null when the selection is cleared.
			SourceChanged?.Invoke(Source);
		}

		private void RaiseVisibilityChanged()
		{
			// Passes the visibility that was actually applied, which may differ from the value
			// that was requested.
			VisibilityChanged?.Invoke(IsVisible);
		}

		private void RegisterEvents()
		{
			// Paired with UnregisterEvents in CloseService; calling InitService twice would
			// subscribe this handler twice.
			selectionManager.PrimarySelectedItemChanged += OnPrimarySelectedItemChanged;
        }

		private void UnregisterEvents()
		{
			selectionManager.PrimarySelectedItemChanged -= OnPrimarySelectedItemChanged;
        }

        private void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            // Every primary-selection change goes through the Source setter, which ignores an
            // unchanged item.
            Source = args.NewPrimarySelectedItem;
        }

    }
}
