/*
 * Backs a performance preferences tab. It exposes four child settings view models (cache, UI,
 * processing optimizer and acceleration) and a command that browses for the cache folder. Browsing
 * sends a folder dialog message over the messenger, and the callback carried in that message
 * writes the chosen path back into the cache view model. Save and Cleanup pass through to the
 * children in a fixed order, and Cleanup ends with the base class.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
    using System;
    using System.Linq.Expressions;
    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
    using PelveNex;
    using PelveNex.ViewModel;
    using GalaSoft.MvvmLight.Messaging;
    using System.Windows.Input;
    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;

    public class PerformancesTabViewModel : PreferencesViewModel, IPerformancesTabViewModel
    {
        private readonly ICacheServiceViewModel cacheService;

        private readonly IUISettingsViewModel uiSettings;

        private readonly ICommand browseCommand;

        private readonly IMessenger messenger;

        private readonly IProcessingOptimizerViewModel processingOptimizer;
        private readonly IAccelerationSettingsViewModel accelerationSettings;

        /// <summary>
        /// Uses the MVVM Light default messenger, so a view listening on Messenger.Default receives
        /// the dialog request; the other constructor accepts any messenger.
        /// </summary>
        public PerformancesTabViewModel(ICacheServiceViewModel cacheService,IUISettingsViewModel uiSettings, IProcessingOptimizerViewModel processingOptimizer,IAccelerationSettingsViewModel accelerationSettings)
            : this(cacheService,uiSettings,processingOptimizer,accelerationSettings, Messenger.Default)
        {
            
        }

        /// <summary>
        /// Every dependency is checked before any field is set, so a null argument leaves no
        /// half-built object. The first null found decides which ArgumentNullException is thrown.
        /// </summary>
        public PerformancesTabViewModel(ICacheServiceViewModel cacheService, IUISettingsViewModel uiSettings,
            IProcessingOptimizerViewModel processingOptimizer, IAccelerationSettingsViewModel accelerationSettings, IMessenger messenger)
        {
            if (cacheService == null)
            {
                throw new ArgumentNullException("cacheService");
            }

            if (uiSettings == null)
            {
                throw new ArgumentNullException("uiSettings");
            }

            if (messenger == null)
            {
                throw new ArgumentNullException("messenger");
            }


            if (processingOptimizer == null)
            {
                throw new ArgumentNullException("processingOptimizer");
            }

            if (accelerationSettings == null)
            {
                throw new ArgumentNullException("accelerationSettings");
            }

            this.cacheService = cacheService;
            this.uiSettings = uiSettings;
            this.processingOptimizer = processingOptimizer;
            this.accelerationSettings = accelerationSettings;
            this.messenger = messenger;
            // The command ignores its parameter and is always executable, because no can-execute
            // delegate is given.
            browseCommand = new RelayCommand((o) => Browse());
        }

        public ICacheServiceViewModel CacheService
        {
            get { return cacheService; }
        }

        public IUISettingsViewModel UISettings
        {
            get { return uiSettings; }
        }

        public IProcessingOptimizerViewModel ProcessingOptimizer
        {
            get { return processingOptimizer; }
        }

        public IAccelerationSettingsViewModel AccelerationSettings
        {
            get { return accelerationSettings; }
        }

        public ICommand BrowseCommand
        {
            get
            {
                return browseCommand;
            }
        }

        /// <summary>
        /// Starts the dialog at the desktop root with the current cache path preselected. The tab
        /// does not wait for a result: the path only changes when the callback runs.
        /// </summary>
        public void Browse()
        {
            var message = new FolderBrowserDialogMessage(this, BrowseCallback);
            message.Dialog.RootFolder = Environment.SpecialFolder.Desktop;
            message.Dialog.SelectedPath = this.CacheService.CacheLocationPath;
            this.messenger.Send(message);
        }

        /// <summary>
        /// Children are saved one after another, so an exception in an earlier Save leaves the
        /// later ones unsaved.
        /// </summary>
        public override void Save()
        {
            this.ProcessingOptimizer.Save();
            this.AccelerationSettings.Save();
            this.CacheService.Save();
            this.UISettings.Save();
        }

        public override void Cleanup()
        {
            // Each child is passed as ViewModelBase to the base Cleanup helper before the tab's
            // own base cleanup runs.
            Cleanup(this.ProcessingOptimizer as ViewModelBase);
            Cleanup(this.AccelerationSettings as ViewModelBase);
            Cleanup(this.CacheService as ViewModelBase);
            Cleanup(this.UISettings as ViewModelBase);
            base.Cleanup();
        }

        private void BrowseCallback(string selectedPath)
        {
            this.CacheService.CacheLocationPath = selectedPath;
        }
    }
}
