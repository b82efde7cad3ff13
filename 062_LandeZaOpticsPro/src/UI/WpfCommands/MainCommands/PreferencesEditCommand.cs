/*
 * Opens the preferences window as a modal dialog and passes Ctrl+Shift+P to the base command. Each
 * run builds a new set of view models: every settings service is wrapped in a view model and then
 * in an Editable wrapper. These are grouped into a preferences panel, a film strip tab and a
 * performances tab under one window model. The window model enters edit mode before the dialog
 * shows, commits when the dialog returns true and rolls back otherwise, and is cleaned up in every
 * case. The injected services are kept only to build these models.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.UI.Preferences;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("EditPreferencesCommand", typeof(BaseCommand))]
    public class PreferencesEditCommand : MainCommand
    {
        /// <summary>
        /// Process-wide MVVM Light messenger, shared by all instances of this command and handed to
        /// each preferences panel model.
        /// </summary>
        private static readonly IMessenger DefaultMessenger = Messenger.Default;

        private readonly IUISettings uiSettings;
        private readonly ISidecarService sidecarService;
        private readonly IDopOutputSettingsManager outputSettingsManager;
        private readonly IThumbnailSettings thumbnailSettings;
        private readonly IIccHelperService iccHelperService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Lazy, so the optimizer is not resolved when MEF builds the command, but only when the
        /// performances tab is first built.
        /// </summary>
        private readonly Lazy<IProcessingOptimizer> processingOptimizer;
        private readonly IAccelerationSettings accelerationSettings;
        private readonly IPresetManager presetManager;
        private readonly IDopDatabaseService databaseService;
        private readonly IPresetService presetService;
        private readonly LandeZa.OpticsPro.Interfaces.UI.Presets.IPresetsContainer presetsContainer;

        /// <summary>
        /// MEF supplies every service, and the base call is given Ctrl+Shift+P as this command's
        /// key gesture.
        /// </summary>
        [ImportingConstructor]
        public PreferencesEditCommand(IUISettings uiSettings, ISidecarService sidecarService, IDopOutputSettingsManager outputSettingsManager, IThumbnailSettings thumbnailSettings, IIccHelperService iccHelperService, ICacheService cacheService, Lazy<IProcessingOptimizer> processingOptimizer, IAccelerationSettings accelerationSettings, IPresetManager presetManager, IDopDatabaseService databaseService, IPresetService presetService, LandeZa.OpticsPro.Interfaces.UI.Presets.IPresetsContainer presetsContainer)
            : base(Key.P, ModifierKeys.Control | ModifierKeys.Shift)
        {
            this.uiSettings = uiSettings;
            this.sidecarService = sidecarService;
            this.outputSettingsManager = outputSettingsManager;
            this.thumbnailSettings = thumbnailSettings;
            this.iccHelperService = iccHelperService;
            this.cacheService = cacheService;
            this.processingOptimizer = processingOptimizer;
            this.accelerationSettings = accelerationSettings;
            this.presetManager = presetManager;
            this.databaseService = databaseService;
            this.presetService = presetService;
            this.presetsContainer = presetsContainer;
        }

        /// <summary>
        /// Builds all tab models first, then runs the edit session around the modal window.
        /// </summary>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IPreferencesPanelViewModel preferencesPanel = CreatePreferencesPanel();

            IFilmStripPrefsTabViewModel filmStripPrefsTab = CreateFilmStripPrefsTab();

            IPerformancesTabViewModel performancesTab = CreatePerformancesTab();

            // The three tabs are built before the try, so if one of their constructors throws,
            // there is no window model yet and no Cleanup call.
            var viewModel = new EditablePreferencesWindowViewModel(new PreferencesWindowViewModel(preferencesPanel, filmStripPrefsTab, performancesTab));
            try
            {
                // Edit mode starts before the window appears, so every change made in it can still
                // be undone by CancelEdit.
                viewModel.BeginEdit();

                var window = new PreferencesWindow(viewModel)
                                 {
                                     // Required to be able to unregister environment change handlers.
                                     // https://msdn.microsoft.com/en-us/library/microsoft.win32.systemevents.sessionswitch(v%3Dvs.100).aspx
                                     // "Important Last Chance notifications are sent only to the top-level windows of a Windows Forms application
                                     // and to Windows Presentation Foundation(WPF) windows that have their System.Windows.Window.Owner property
                                     // set to the shell window.Note that the owner of a top-level window must be set before
                                     // the window is created.Also, notification does not occur in applications that are being
                                     // hosted in Microsoft Internet Explorer."
                                     Owner = Services.Helper.MainWindow().MainWindow
                                 };
                // ShowDialog blocks until the window closes; only a true result commits, while
                // false and null both roll back.
                bool? result = window.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    viewModel.EndEdit();
                }
                else
                {
                    viewModel.CancelEdit();
                }
            }
            finally
            {
                // Runs after a commit, after a rollback, or after an exception from the window or
                // the edit calls.
                viewModel.Cleanup();
            }
        }

        /// <summary>
        /// The panel joins the UI, sidecar, database and output settings models with the shared
        /// messenger, and the presets container goes to its Editable wrapper.
        /// </summary>
        private IPreferencesPanelViewModel CreatePreferencesPanel()
        {
            return new EditablePreferencesPanelViewModel(
                new PreferencesPanelViewModel(
                    new EditableUISettingsViewModel(new UISettingsViewModel(
                        this.uiSettings, this.presetManager, this.presetService)),
                    new EditableSidecarServiceViewModel(new SidecarServiceViewModel(this.sidecarService)),
                    new EditableDatabaseServiceViewModel(new DatabaseServiceViewModel(this.databaseService)),
                    new EditableOutputSettingsManagerViewModel(
                        new OutputSettingsManagerViewModel(this.outputSettingsManager)),
                    DefaultMessenger), this.presetsContainer);
        }

        /// <summary>
        /// Builds its own UISettingsViewModel over the same uiSettings service. The panel and the
        /// performances tab do the same, so three separate wrappers edit one service.
        /// </summary>
        private IFilmStripPrefsTabViewModel CreateFilmStripPrefsTab()
        {
            return new EditableFilmStripPrefsTabViewModel(
                new FilmStripPrefsTabViewModel(
                    new EditableUISettingsViewModel(new UISettingsViewModel(this.uiSettings, this.presetManager, this.presetService)),
                    new EditableThumbnailSettingsViewModel(new ThumbnailSettingsViewModel(this.thumbnailSettings)),
                    this.iccHelperService));
        }

        private IPerformancesTabViewModel CreatePerformancesTab()
        {
            // Reading processingOptimizer.Value here creates the optimizer on the first execution;
            // the acceleration model also receives the static EngineInitializer.Instance.
            return new EditablePerformancesTabViewModel(
                new PerformancesTabViewModel(
                    new EditableCacheServiceViewModel(new CacheServiceViewModel(this.cacheService)),
                    new EditableUISettingsViewModel(new UISettingsViewModel(this.uiSettings, this.presetManager, this.presetService)),
                    new EditableProcessingOptimizerViewModel(new ProcessingOptimizerViewModel(this.processingOptimizer.Value)),
                    new EditableAccelerationSettingsViewModel(new AccelerationSettingsViewModel(this.accelerationSettings, EngineInitializer.Instance))));
        }
    }
}
