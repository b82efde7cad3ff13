/*
 * Drives a popup that shows preset thumbnails for the primary selected item. Setting IsPopupOpen
 * to true sizes the popup from the main window, builds a new VisualPresetsControlViewModel over an
 * original-mode preview source, and forwards its AllThumbnailsLoaded event. Setting it to false,
 * directly or when the child raises PresetSelected, detaches and cleans up that child. The shared
 * thumbnail cache is cleared when a different item is opened or when the current item's source
 * raises CafStatusChanged. Selection events only re-raise CanOpenVisualPresets, and while the
 * popup is open, external mouse-wheel events are marked handled.
 */
using Solvanex.Analytics.Interfaces;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Properties;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Solvanex.UI.Commands;
using Solvanex.UI.Helpers;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    [ExportModuleType]
	public class VisualPresetPopupViewModel : ViewModelBase
	{
		private readonly IDopSelectionManager selectionManager;
		private readonly IPresetService presetService;
		private readonly IThumbnailService thumbnailService;
		private readonly IPreviewService previewService;
		private readonly IPreviewSourceFactory previewSourceFactory;
		private readonly IVisualPresetsCache visualPresetsCache;
		private readonly IMainWindowService mainWindowService;
        private readonly IApplicationNavigationService applicationNavigationService;
        private readonly IAnalyticsService analyticsService;
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly IEnumerable<ICorrectionSettingsUpgrader> correctionSettingsUpgraders;
        private readonly ICommand applyPresetCommand;

        /// <summary>
        /// Child view model of the open popup; it is set in OpenPopup and reset to null in
        /// ClosePopup.
        /// </summary>
        private VisualPresetsControlViewModel visualPresetsViewModel;
        private bool isPopupOpen;
        private double width;
        private double height;
        /// <summary>
        /// Item whose source CafStatusChanged event is subscribed and whose thumbnails the cache
        /// may hold; OpenPopup compares it by reference with the current selection.
        /// </summary>
        private IDopItem lastDopItem;

		/// <summary>
		/// The container supplies every dependency, and the command is imported by the contract
		/// name "ApplyPresetCommand". Service events are subscribed at once, so Cleanup is needed
		/// to release them.
		/// </summary>
		[ImportingConstructor]
		public VisualPresetPopupViewModel(
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] IPresetService presetService,
            [NotNull] IThumbnailService thumbnailService,
            [NotNull] IPreviewService previewService,
            [NotNull] IPreviewSourceFactory previewSourceFactory,
            [NotNull] IVisualPresetsCache visualPresetsCache,
            [NotNull] IMainWindowService mainWindowService,
            [NotNull] IApplicationNavigationService applicationNavigationService,
            [NotNull] IAnalyticsService analyticsService,
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            [NotNull, ImportMany(typeof(ICorrectionSettingsUpgrader))] IEnumerable<ICorrectionSettingsUpgrader> correctionSettingsUpgraders,
            [NotNull, Import("ApplyPresetCommand", typeof(BaseCommand))] ICommand applyPresetCommand)
		{
			this.selectionManager = selectionManager;
			this.presetService = presetService;
			this.previewService = previewService;
			this.previewSourceFactory = previewSourceFactory;
			this.thumbnailService = thumbnailService;
			this.visualPresetsCache = visualPresetsCache;
			this.mainWindowService = mainWindowService;
            this.applicationNavigationService = applicationNavigationService;
            this.analyticsService = analyticsService;
            this.correctionSettingsService = correctionSettingsService;
            this.correctionSettingsUpgraders = correctionSettingsUpgraders;
            this.applyPresetCommand = applyPresetCommand;

            RegisterEvents();
		}

		public override void Cleanup()
		{
            UnregisterEvents();
            base.Cleanup();
		}

        public event Action<TimeSpan> AllThumbnailsLoaded;

		/// <summary>
		/// True only when a primary item exists and reports CanProcess; both selection handlers
		/// re-raise this so bindings query it again.
		/// </summary>
		public bool CanOpenVisualPresets
		{
			get 
            { 
                return selectionManager.PrimarySelectedItem != null && selectionManager.PrimarySelectedItem.CanProcess; 
            }
		}

		public bool IsPopupOpen
		{
			get { return isPopupOpen; }
			set
			{
				// Acts only on a real change, so assigning the same value again does not rebuild
				// or dispose the child.
				if (isPopupOpen != value)
				{
					isPopupOpen = value;

					if (isPopupOpen)
					{
                        // Size is computed before the child is created, so the bound dimensions
                        // already match the current window when content appears.
                        CalculatePopupSize();
                        OpenPopup();
					}
					else
					{
                        Log.Helper.OpticsPro().Debug("Closing visual presets popup");

                        ClosePopup();
					}

					// Raised after the open or close work finishes, so listeners observe the
					// completed state.
					RaisePropertyChanged(() => IsPopupOpen);
				}
			}
		}

        public double Height
        {
            get { return height; }
            // Only CalculatePopupSize sets this; notification fires on every set, even with an
            // unchanged value.
            private set
            {
                height = value;
                RaisePropertiesChanged(() => Height);
            }
        }

        public double Width
        {
            get { return width; }
            private set
            {
                width = value;
                RaisePropertiesChanged(() => Width);
            }
        }

        public VisualPresetsControlViewModel VisualPresetsViewModel
        {
            get { return visualPresetsViewModel; }
            // Moves the AllThumbnailsLoaded subscription from the old child to the new one, so
            // only the current child is forwarded; assigning null just unsubscribes the old one.
            private set
            {
                if (visualPresetsViewModel != value)
                {
                    UnregisterVisualPresetsEvents();

                    visualPresetsViewModel = value;

                    RegisterVisualPresetsEvents();

                    RaisePropertyChanged(() => VisualPresetsViewModel);
                }
            }
        }

		private void OpenPopup()
		{
            IDopItem selectedItem = selectionManager.PrimarySelectedItem;

            // On first open lastDopItem is null, so the cache is cleared, nothing is unsubscribed,
            // and the new item's source gets subscribed.
            if (selectedItem != lastDopItem)
            {
                visualPresetsCache.Clear();
                UnregisterSourceEvents(lastDopItem);
                RegisterSourceEvents(selectedItem);

                lastDopItem = selectedItem;
            }

            // Requires a non-null selected item whose Source is an IDopFileSource; otherwise this
            // line throws.
            IDopFileSource source = (IDopFileSource)selectedItem.Source;
            IPreviewSource previewSource = previewSourceFactory.Create(source.FullPath, source.CafId, SourceMode.Original);

            // A fresh child is built on every open, receiving the current preset list and the
            // apply command; the cache outlives it.
            var visualPresetsViewModel = new VisualPresetsControlViewModel(
                correctionSettingsService,
                visualPresetsCache,
				thumbnailService,
				previewService,
				previewSource,
				selectedItem,
				presetService.Presets,
                applyPresetCommand);

			// Lets choosing a preset close the popup through OnPresetSelected.
			visualPresetsViewModel.PresetSelected += OnPresetSelected;
            // Assigned through the property so the thumbnail event is wired and change
            // notification is raised.
            this.VisualPresetsViewModel = visualPresetsViewModel;

            analyticsService.TrackValue("Visual presets opened", applicationNavigationService);
		}

		/// <summary>
		/// Reverses OpenPopup: unhooks PresetSelected, cleans up the child, then clears the
		/// property, which also unhooks AllThumbnailsLoaded from the old child.
		/// </summary>
		private void ClosePopup()
		{
			visualPresetsViewModel.PresetSelected -= OnPresetSelected;

            visualPresetsViewModel.Cleanup();
            VisualPresetsViewModel = null;
		}

        /// <summary>
        /// The settings values act as multipliers, e.g. a 1600×900 window with 0.8 and 0.7 gives a
        /// 1280×630 popup.
        /// </summary>
        private void CalculatePopupSize()
        {
            Width = mainWindowService.MainWindow.ActualWidth * Settings.Default.VisualPresetWidthPercent;
            Height = mainWindowService.MainWindow.ActualHeight * Settings.Default.VisualPresetHeightPercent;
        }

        #region Event handling

        /// <summary>
        /// Goes through the property so the full close path and notification run.
        /// </summary>
        private void OnPresetSelected()
		{
            IsPopupOpen = false;
		}

        private void RegisterEvents()
        {
            selectionManager.PrimarySelectedItemChanged += OnPrimarySelectedItemChanged;
            selectionManager.SelectedItemsChanged += OnSelectedItemsChanged;
            mainWindowService.ExternMouseWheel += OnExternWheel;
        }

        private void UnregisterEvents()
        {
            selectionManager.PrimarySelectedItemChanged -= OnPrimarySelectedItemChanged;
            selectionManager.SelectedItemsChanged -= OnSelectedItemsChanged;
            mainWindowService.ExternMouseWheel -= OnExternWheel;
        }

        /// <summary>
        /// Skips a null item or source; the source is cast to IDopSingleSource to reach
        /// CafStatusChanged.
        /// </summary>
        private void RegisterSourceEvents(IDopItem item)
        {
            if (item != null && item.Source != null)
            {
                ((IDopSingleSource)item.Source).CafStatusChanged += OnCafStatusChanged;
            }
        }

        private void UnregisterSourceEvents(IDopItem item)
        {
            if (item != null && item.Source != null)
            {
                ((IDopSingleSource)item.Source).CafStatusChanged -= OnCafStatusChanged;
            }
        }

        private void OnExternWheel(System.Windows.Forms.MouseEventArgs mouseArgs, System.ComponentModel.HandledEventArgs e)
        {
            // The OR keeps an earlier handled flag and only adds handling while the popup is open.
            e.Handled |= this.IsPopupOpen;
        }

        private void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            RaisePropertyChanged(() => CanOpenVisualPresets);
        }

        private void OnSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs args)
        {
            RaisePropertyChanged(() => CanOpenVisualPresets);
        }

        /// <summary>
        /// Any CAF status change on the current item's source invalidates every cached thumbnail,
        /// not just this source's.
        /// </summary>
        private void OnCafStatusChanged(IDopSingleSource source)
        {
            visualPresetsCache.Clear();
        }

        private void RegisterVisualPresetsEvents()
        {
            if (visualPresetsViewModel != null)
            {
                visualPresetsViewModel.AllThumbnailsLoaded += OnAllThumbnailsLoaded;
            }
        }

        private void UnregisterVisualPresetsEvents()
        {
            if (visualPresetsViewModel != null)
            {
                visualPresetsViewModel.AllThumbnailsLoaded -= OnAllThumbnailsLoaded;
            }
        }

        private void OnAllThumbnailsLoaded(TimeSpan elapsedTime) {

            // Copying to a local keeps the delegate from changing between the null check and the
            // call.
            var handler = AllThumbnailsLoaded;
            if (handler != null)
            {
                handler(elapsedTime);
            }
        }

        #endregion
	}
}
