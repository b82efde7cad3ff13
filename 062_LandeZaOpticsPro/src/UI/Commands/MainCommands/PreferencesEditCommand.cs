namespace LandeZa.OpticsPro.UI.Commands.MainCommands
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.Messaging;

    using LandeZa.OpticsPro.Activation.Interfaces;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preferences;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.Interfaces.Sidecars;
    using LandeZa.OpticsPro.UI.Preferences;
    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables;
    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation;
    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
    using LandeZa.OpticsPro.Interfaces.UI.Presets;
    using PelveNex.CorrectionEngine.Initialization;
    using PelveNex.Extensibility.Attributes;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces.Presets;
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Defines the edit preferences command class.
    /// </summary>
    [ExportModuleType("EditPreferencesCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PreferencesEditCommand : WpfCommands.MainCommands.MainCommand
    {
        #region Static Fields

        /// <summary>
        /// Gets or sets the messenger.
        /// </summary>
        /// <value>The messenger.</value>
        private static readonly IMessenger DefaultMessenger = Messenger.Default;

        #endregion

        #region Fields

        /// <summary>
        /// The UI settings.
        /// </summary>
        private readonly IUISettings uiSettings;

        /// <summary>
        /// The sidecar service.
        /// </summary>
        private readonly ISidecarService sidecarService;

        /// <summary>
        /// The output settings manager.
        /// </summary>
        private readonly IDopOutputSettingsManager outputSettingsManager;

        /// <summary>
        /// The thumbnail settings.
        /// </summary>
        private readonly IThumbnailSettings thumbnailSettings;

        /// <summary>
        /// The ICC helper service.
        /// </summary>
        private readonly IIccHelperService iccHelperService;

        /// <summary>
        /// The cache service.
        /// </summary>
        private readonly ICacheService cacheService;

        /// <summary>
        /// The processing optimizer.
        /// </summary>
        private readonly System.Lazy<IProcessingOptimizer> processingOptimizer;

        /// <summary>
        /// The GPU card settings.
        /// </summary>
        private readonly IAccelerationSettings accelerationSettings;

        /// <summary>
        /// The preset manager.
        /// </summary>
        private readonly IPresetManager presetManager;

        /// <summary>
        /// The database service.
        /// </summary>
        private readonly IDopDatabaseService databaseService;

        /// <summary>
        /// The preset service.
        /// </summary>
        private readonly IPresetService presetService;

        /// <summary>
        /// The ui presets provider.
        /// </summary>
        private readonly IPresetsContainer presetsContainer;

        /// <summary>
        /// The prime feature
        /// </summary>
        private readonly IPrimeFeature primeFeature;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesEditCommand"/> class.
        /// </summary>
        /// <param name="uiSettings">The UI settings.</param>
        /// <param name="sidecarService">The sidecar service.</param>
        /// <param name="outputSettingsManager">The output settings manager.</param>
        /// <param name="thumbnailSettings">The thumbnail settings.</param>
        /// <param name="iccHelperService">The ICC helper service.</param>
        /// <param name="cacheService">The cache service.</param>
        /// <param name="processingOptimizer">The processing optimizer.</param>
        /// <param name="accelerationSettings">The GPU card settings.</param>
        /// <param name="presetManager">The preset manager.</param>
        /// <param name="databaseService">The database service.</param>
        /// <param name="presetService">The preset service.</param>
        /// <param name="presetsContainer">The ui presets provider.</param>
        /// <param name="primeFeature">The prime feature.</param>
        [ImportingConstructor]
        public PreferencesEditCommand(
            IUISettings uiSettings,
            ISidecarService sidecarService,
            IDopOutputSettingsManager outputSettingsManager,
            IThumbnailSettings thumbnailSettings,
            IIccHelperService iccHelperService,
            ICacheService cacheService,
            System.Lazy<IProcessingOptimizer> processingOptimizer,
            IAccelerationSettings accelerationSettings,
            IPresetManager presetManager,
            IDopDatabaseService databaseService,
            IPresetService presetService,
            IPresetsContainer presetsContainer,
            IPrimeFeature primeFeature)
            : base(Key.P, ModifierKeys.Control | ModifierKeys.Shift)
        {
            // No null checks are made; each service is used only when the dialog is built.
            // Ctrl+Shift+P opens it.
            this.uiSettings = uiSettings;
            this.sidecarService = sidecarService;
            this.outputSettingsManager = outputSettingsManager;
            this.thumbnailSettings = thumbnailSettings;
            this.iccHelperService = iccHelperService;
            this.cacheService = cacheService;
            // Kept lazy; Value is read only in CreatePerformancesTab, so the optimizer is created
            // when the dialog first opens.
            this.processingOptimizer = processingOptimizer;
            this.accelerationSettings = accelerationSettings;
            this.presetManager = presetManager;
            this.databaseService = databaseService;
            this.presetService = presetService;
            this.presetsContainer = presetsContainer;
            this.primeFeature = primeFeature;
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Handles the executed routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Each run builds new view models from the services, so a cancelled dialog leaves no
            // edited state behind for the next opening.
            IPreferencesPanelViewModel preferencesPanel = this.CreatePreferencesPanel();
            IFilmStripPrefsTabViewModel filmStripPrefsTab = this.CreateFilmStripPrefsTab();
            IPerformancesTabViewModel performancesTab = this.CreatePerformancesTab();

            // The editable wrapper gives the whole window one BeginEdit, EndEdit and CancelEdit
            // cycle over all three tabs.
            var preferencesWindow = new EditablePreferencesWindowViewModel(
                new PreferencesWindowViewModel(
                    preferencesPanel,
                    filmStripPrefsTab,
                    performancesTab));

            try
            {
                // Edits start before the dialog is shown, so changes made in it can be committed
                // or rolled back as one unit.
                preferencesWindow.BeginEdit();

                // Create and present the Preferences window model.
                var preferencesView = new PreferencesWindow(preferencesWindow) { Owner = Services.Helper.MainWindow().MainWindow };
                
                // Manage the dialog box return
                bool? dialogResult = preferencesView.ShowDialog();

                // ShowDialog returns null or false when the dialog is closed without confirming;
                // only true commits the edits.
                if (dialogResult != null && dialogResult.Value)
                {
                    preferencesWindow.EndEdit();
                }
                else
                {
                    preferencesWindow.CancelEdit();
                }
            }
            finally
            {
                // Clean up checked objects
                preferencesWindow.Cleanup();
            }
        }

        /// <summary>
        /// Creates the preferences panel.
        /// </summary>
        /// <returns>Instance of an IPreferencesPanelViewModel implementation.</returns>
        private IPreferencesPanelViewModel CreatePreferencesPanel()
        {
            // Each tab builds its own UISettingsViewModel over the same settings object, so the
            // tabs do not share one view model instance.
            return new EditablePreferencesPanelViewModel(
                new PreferencesPanelViewModel(
                    new EditableUISettingsViewModel(
                        new UISettingsViewModel(this.uiSettings, this.presetManager, this.presetService, this.primeFeature)),
                    new EditableSidecarServiceViewModel(new SidecarServiceViewModel(this.sidecarService)),
                    new EditableDatabaseServiceViewModel(new DatabaseServiceViewModel(this.databaseService)),
                    new EditableOutputSettingsManagerViewModel(
                        new OutputSettingsManagerViewModel(this.outputSettingsManager)),
                    DefaultMessenger), presetsContainer);
        }

        /// <summary>
        /// Creates the film strip preferences tab.
        /// </summary>
        /// <returns>Instance of an IFilmStripPrefsTabViewModel implementation.</returns>
        private IFilmStripPrefsTabViewModel CreateFilmStripPrefsTab()
        {
            // Shares the same UI settings and preset services as the preferences panel, wrapped in
            // a separate editable layer.
            return new EditableFilmStripPrefsTabViewModel(
                new FilmStripPrefsTabViewModel(
                    new EditableUISettingsViewModel(
                        new UISettingsViewModel(this.uiSettings, this.presetManager, this.presetService, this.primeFeature)),
                    new EditableThumbnailSettingsViewModel(new ThumbnailSettingsViewModel(this.thumbnailSettings)),
                    this.iccHelperService));
        }

        /// <summary>
        /// Creates the performances tab.
        /// </summary>
        /// <returns>Instance of an IPerformancesTabViewModel implementation.</returns>
        private IPerformancesTabViewModel CreatePerformancesTab()
        {
            // Reading processingOptimizer.Value here creates the optimizer if it does not exist
            // yet.
            return new EditablePerformancesTabViewModel(
                new PerformancesTabViewModel(
                    new EditableCacheServiceViewModel(new CacheServiceViewModel(this.cacheService)),
                    new EditableUISettingsViewModel(
                        new UISettingsViewModel(this.uiSettings, this.presetManager, this.presetService, this.primeFeature)),
                    new EditableProcessingOptimizerViewModel(
                        new ProcessingOptimizerViewModel(this.processingOptimizer.Value)),
                    new EditableAccelerationSettingsViewModel(
                        new AccelerationSettingsViewModel(this.accelerationSettings, EngineInitializer.Instance))));
        }

        #endregion
    }
}
