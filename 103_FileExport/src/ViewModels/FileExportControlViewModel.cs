/*
 * Backs a file export dialog, in which the user keeps a list of named output settings, chooses
 * which of them run, and starts or cancels the export. The settings come from the export session
 * when the view model is built, and Cleanup writes them back, together with the last selection and
 * the expander state, to the session and the user settings. A PropertyChanged handler is attached
 * to every item, so that when an item's format or enabled flag changes the selection, the enabled
 * flags and the DNG warning are brought back in line. Without the activated elite feature, only
 * one setting may be enabled at a time. Dialogs and window closing are requested through the
 * MvvmLight messenger, with this instance as the token, so only a view registered for this data
 * context receives them.
 */
namespace FileExport.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;
    using PelveNex.UI;

    using LandeZa.OpticsPro.Activation.Interfaces;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    using FileExport.Interfaces;
    using FileExport.Properties;

    using PelveNex.DataBinding.Extensions;
    using PelveNex.Extensions;
    using PelveNex.Helpers;
    using PelveNex.ViewModel;

    using GalaSoft.MvvmLight.Messaging;

    using PostSharp.Patterns.Contracts;

    internal class FileExportControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Source and sink of the output settings and of the items being exported; its collection
        /// is read at start and replaced in Cleanup.
        /// </summary>
        private readonly IFileExportSession fileExportSession;
        /// <summary>
        /// Its IsActivated flag decides whether several settings may be enabled at once.
        /// </summary>
        private readonly IOpticsProEliteFeature opticsProEliteFeature;
        private readonly IMainWindowService mainWindowService;

        /// <summary>
        /// Set directly during initialization and through the property afterwards, so that the
        /// first selection skips UpdateSelection.
        /// </summary>
        private OutputSettingViewModel selectedOutputSetting;

        private bool advancedSettingsIsExpanded;

        private bool isDngWarningVisible;

        /// <summary>
        /// Written only by UpdateDngWarningVisibility, and combined with the enabled check in
        /// CanProcess.
        /// </summary>
        private bool canProcess;

        public FileExportControlViewModel([NotNull] IFileExportSession fileExportSession, [NotNull] IOpticsProEliteFeature opticsProEliteFeature, [NotNull] IMainWindowService mainWindowService)
        {
            this.fileExportSession = fileExportSession;
            this.opticsProEliteFeature = opticsProEliteFeature;
            this.mainWindowService = mainWindowService;
            // Restores the expander state saved by SaveOutputSettings in the previous session.
            this.advancedSettingsIsExpanded = Settings.Default.AdvancedSettingsIsExpanded;

            this.AddOutputSettingCommand = new RelayCommand(this.AddOutputSetting);
            this.CloseCommand = new RelayCommand((data) => this.CloseDialog(false));
            this.DeleteOutputSettingCommand = new RelayCommand(this.DeleteOutputSetting, this.CanDeleteOutputSetting);
            this.ProcessCommand = new RelayCommand(this.Process, this.CanProcess);
            this.RenameOutputSettingCommand = new RelayCommand(this.RenameOutputSetting);

            // Must run before UpdateDngWarningVisibility, which reads OutputSettings.
            this.InitializeOutputSettings();
            this.UpdateDngWarningVisibility();
        }

        public bool AdvancedSettingsIsExpanded
        {
            get
            {
                return this.advancedSettingsIsExpanded;
            }

            set
            {
                if (this.advancedSettingsIsExpanded != value)
                {
                    this.advancedSettingsIsExpanded = value;
                    this.RaisePropertyChanged(() => this.AdvancedSettingsIsExpanded);
                }
            }
        }

        public ObservableCollection<OutputSettingViewModel> OutputSettings { get; private set; }

        public OutputSettingViewModel SelectedOutputSetting
        {
            get
            {
                return this.selectedOutputSetting;
            }

            set
            {
                // A null value is ignored, so this setter can never clear the selection; for
                // example, when no other setting is enabled, UpdateSelectedOutputSetting's null
                // leaves the selection as it is.
                if (value != null && this.selectedOutputSetting != value)
                {
                    OutputSettingViewModel previousOutputSetting = this.selectedOutputSetting;
                    this.selectedOutputSetting = value;
                    // Runs before the change notification, so listeners already see the adjusted
                    // enabled flags.
                    this.UpdateSelection(previousOutputSetting, this.selectedOutputSetting);
                    this.RaisePropertyChanged(() => this.SelectedOutputSetting);
                }
            }
        }

        public bool IsDngWarningVisible
        {
            get
            {
                return this.isDngWarningVisible;
            }

            private set
            {
                if (value != this.isDngWarningVisible)
                {
                    this.isDngWarningVisible = value;
                    this.RaisePropertyChanged(() => this.IsDngWarningVisible);
                }
            }
        }

        public RelayCommand AddOutputSettingCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        public RelayCommand DeleteOutputSettingCommand { get; private set; }

        public RelayCommand ProcessCommand { get; private set; }

        public RelayCommand RenameOutputSettingCommand { get; private set; }

        public override void Cleanup()
        {
            // Detaches the collection handler first, so the loop below is not disturbed by further
            // events, and then detaches and cleans each item before the settings are persisted.
            this.OutputSettings.CollectionChanged -= this.OnOutputSettingsCollectionChanged;
            foreach (OutputSettingViewModel outputSettingViewModel in this.OutputSettings)
            {
                this.UnregisterEvents(outputSettingViewModel);
                outputSettingViewModel.Cleanup();
            }

            this.SaveOutputSettings();

            base.Cleanup();
        }

        private void AddOutputSetting(object data)
        {
            // Each new setting starts as a clone of the session's first default settings, so
            // DefaultOutputSettings must not be empty.
            IFileOutputSettings newSetting = (IFileOutputSettings)this.fileExportSession.DefaultOutputSettings.First().Clone();
            // Tries candidate names built from the resource text and accepts the first one that no
            // existing setting uses.
            newSetting.OutputName = UniqueNameHelper.FindUniqueName(
                 Resources.NewOutputSettingName + "{0}",
                  " ({0})",
                 name => this.OutputSettings.All(x => x.Name != name));
            // A fresh Id keeps the clone distinct from its source, which matters because the saved
            // last selection is matched by Id.
            newSetting.Id = Guid.NewGuid();
            // Adding raises CollectionChanged, which attaches the PropertyChanged handler to the
            // new item.
            this.OutputSettings.Add(new OutputSettingViewModel(newSetting));
        }

        private bool CanDeleteOutputSetting(object data)
        {
            // At least one setting must remain, which lets the delete callback call First() on the
            // remaining list without it being empty.
            return this.OutputSettings.Count > 1;
        }

        private bool CanProcess(object data)
        {
            // Both conditions are needed: at least one setting must be enabled, and the last DNG
            // check must have allowed processing.
            return this.OutputSettings.Any(x => x.IsEnabled) && this.canProcess;
        }

        private void CloseDialog(bool dialogResult)
        {
            // Sent with this instance as the token; false means the dialog closes without
            // processing.
            Messenger.Default.Send(new CloseWindowMessage(dialogResult), this);
        }

        private void DeleteOutputSetting(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // The removal happens only in the confirmation callback and only on Yes; any other
            // answer leaves the list unchanged.
            Action<LandeZaMessageBoxResult> callback =
                result =>
                    {
                        if (result != LandeZaMessageBoxResult.Yes)
                        {
                            return;
                        }

                        OutputSettingViewModel outputSetting = (OutputSettingViewModel)obj;
                        this.OutputSettings.Remove(outputSetting);
                        // When the removed setting was selected, the selection moves to the first
                        // enabled setting, or else to the first one; going through the property
                        // runs UpdateSelection.
                        if (this.selectedOutputSetting == outputSetting)
                        {
                            OutputSettingViewModel forceflag = this.OutputSettings.FirstOrDefault(x => x.IsEnabled) ?? this.OutputSettings.First();
                            this.SelectedOutputSetting = forceflag;
                        }
                    };

            LandeZaDialogMessage dialogMsg = new LandeZaDialogMessage(
                Resources.Warning_Remove_OutputSetting,
                Resources.RemoveOutputSettingTitle,
                LandeZaMessageBoxImage.Warning,
                LandeZaMessageBoxButton.YesNo,
                LandeZaMessageBoxResult.Yes,
                LandeZaMessageBoxResult.No,
                callback);

            Messenger.Default.Send(dialogMsg, this);
        }

        private void InitializeOutputSettings()
        {
            this.OutputSettings = new ObservableCollection<OutputSettingViewModel>();
            // Attached before the items are added, so each loaded item gets its PropertyChanged
            // handler.
            this.OutputSettings.CollectionChanged += this.OnOutputSettingsCollectionChanged;
            this.fileExportSession.OutputSettingsCollection.ForEach(x => this.OutputSettings.Add(new OutputSettingViewModel(x)));

            OutputSettingViewModel outputSettingViewModel = this.OutputSettings.FirstOrDefault(x => x.OutputSetting.Id == Settings.Default.LastSelectedOptionId);
            if (outputSettingViewModel == null)
            {
                // When the saved Id matches no setting, the first enabled setting is chosen, or
                // else the first one, and it is enabled. While selectedOutputSetting is still
                // null, the item handler returns early on that change.
                outputSettingViewModel = this.OutputSettings.FirstOrDefault(x => x.IsEnabled) ?? this.OutputSettings.FirstOrDefault();
                if (outputSettingViewModel != null)
                {
                    outputSettingViewModel.IsEnabled = true;
                }
            }

            this.selectedOutputSetting = outputSettingViewModel;
            if (this.selectedOutputSetting != null)
            {
                // The selected setting may be unchecked only while another setting is still
                // enabled.
                this.selectedOutputSetting.CanBeDisabled = this.OutputSettings.Any(x => x != this.selectedOutputSetting && x.IsEnabled);
            }

            // Runs last, after the selection is known, so that without the elite feature several
            // enabled settings loaded from the session collapse to one.
            this.DisableMultipleOutputIfNeeded();
        }

        private void Process(object data)
        {
            Messenger.Default.Send(new CloseWindowMessage(true), this);
        }

        private void RenameOutputSetting(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            OutputSettingViewModel outputSetting = (OutputSettingViewModel)obj;

            // Excludes the setting being renamed, so keeping its current name is not rejected.
            var forbiddenNames = this.OutputSettings.Where(x => x != outputSetting).Select(x => x.Name).ToArray();

            void ProcessCallback(string newName)
            {
                // A null name means the dialog was cancelled; the view passes null in that case.
                if (newName == null)
                {
                    return;
                }

                // A name that is empty or only whitespace is not applied, and an error box is
                // shown instead.
                if (string.IsNullOrWhiteSpace(newName))
                {
                    var dialogMsg = new LandeZaDialogMessage(Resources.EmptyOutputSettingName, this.mainWindowService.Title, LandeZaMessageBoxImage.Error, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Ok, null);

                    Messenger.Default.Send(dialogMsg, this);
                }
                else
                {
                    outputSetting.Name = newName;
                }
            }

            SaveAsDialogMessage renameMessage = new SaveAsDialogMessage(Resources.RenameTitle, Resources.RenameTitle, outputSetting.Name, forbiddenNames, ProcessCallback);

            Messenger.Default.Send(renameMessage, this);
        }

        private void SaveOutputSettings()
        {
            // Replaces the session's collection with the current list in its current order,
            // including added and deleted settings, and then saves it.
            this.fileExportSession.OutputSettingsCollection.Clear();
            this.OutputSettings.ForEach(x => this.fileExportSession.OutputSettingsCollection.Add(x.OutputSetting));
            this.fileExportSession.Save();

            // Guid.Empty is stored when nothing is selected, and on the next start no setting is
            // expected to match it.
            Settings.Default.LastSelectedOptionId = this.selectedOutputSetting?.OutputSetting.Id ?? Guid.Empty;
            Settings.Default.AdvancedSettingsIsExpanded = this.AdvancedSettingsIsExpanded;
            Settings.Default.Save();
        }

        private void UpdateSelection(OutputSettingViewModel previousOutputSetting, OutputSettingViewModel currentOutputSetting)
        {
            if (previousOutputSetting != null)
            {
                // The previous setting stays enabled only when both it and the new selection are
                // enabled, as when both are ticked with the elite feature. A new selection that
                // was disabled turns selection into switching, which leaves only that setting
                // enabled.
                previousOutputSetting.IsEnabled = currentOutputSetting != null && currentOutputSetting.IsEnabled && previousOutputSetting.IsEnabled;
                previousOutputSetting.CanBeDisabled = true;
            }

            if (currentOutputSetting != null)
            {
                if (!currentOutputSetting.IsEnabled)
                {
                    // Selecting a disabled setting makes it the only enabled one; for example,
                    // with A enabled and B disabled, selecting B leaves B alone enabled.
                    this.OutputSettings.Where(x => x != currentOutputSetting).ForEach(x => x.IsEnabled = false);
                    currentOutputSetting.IsEnabled = true;
                }

                currentOutputSetting.CanBeDisabled = this.OutputSettings.Any(x => x != this.selectedOutputSetting && x.IsEnabled);
            }
        }

        private void UpdateDngWarningVisibility()
        {
            // Only enabled settings count. Example: two enabled settings, one of them DNG, and
            // three items of which one has IsRaw false give a visible warning (1 > 0 and 1 > 0)
            // and allow processing (2 > 1).
            IFileOutputSettings[] enabledOutputSettings = this.OutputSettings.Where(x => x.IsEnabled).Select(x => x.OutputSetting).ToArray();
            int enabledOutputSettingsCount = enabledOutputSettings.Length;

            int numberOfDngOutput = enabledOutputSettings.Count(x => x.FormatType == OutputFormatType.Dng);

            int exportItemsCount = this.fileExportSession.ExportItems.Count();
            // Counts the items whose IsRaw is false; every export item is cast to IFileExportItem.
            var rawExportItemsCount = this.fileExportSession.ExportItems.Cast<IFileExportItem>().Count(i => !i.IsRaw);

            this.IsDngWarningVisible = numberOfDngOutput > 0 && rawExportItemsCount > 0;

            // Processing is allowed when some enabled setting is not DNG, or when at least one
            // item has IsRaw set.
            this.canProcess = enabledOutputSettingsCount > numberOfDngOutput || exportItemsCount > rawExportItemsCount;
        }

        private void RegisterEvents(OutputSettingViewModel outputSettingViewModel)
        {
            outputSettingViewModel.PropertyChanged += this.OnOutputSettingViewModelPropertyChanged;
        }

        private void UnregisterEvents(OutputSettingViewModel outputSettingViewModel)
        {
            outputSettingViewModel.PropertyChanged -= this.OnOutputSettingViewModelPropertyChanged;
        }

        private void OnOutputSettingsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add
                || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                // Added and replacing items get the handler, and removed or replaced items lose
                // it, so the handler is not attached twice and removed items no longer affect this
                // view model.
                foreach (OutputSettingViewModel item in e.NewItems)
                {
                    this.RegisterEvents(item);
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove
                || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace
                || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                foreach (OutputSettingViewModel item in e.OldItems)
                {
                    this.UnregisterEvents(item);
                }
            }
        }

        private void OnOutputSettingViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes made while initialization has not yet chosen a selection are ignored.
            if (this.selectedOutputSetting == null)
            {
                return;
            }

            // A format change only needs the DNG check to be redone, while an enabled change also
            // has to adjust the selection first.
            if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<OutputSettingViewModel>(x => x.OutputImageFormat))
            {
                this.UpdateDngWarningVisibility();
            }
            else if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<OutputSettingViewModel>(x => x.IsEnabled))
            {
                this.UpdateSelectedOutputSetting((OutputSettingViewModel)sender);
                this.UpdateDngWarningVisibility();
            }
        }

        private void UpdateSelectedOutputSetting(OutputSettingViewModel sender)
        {
            if (this.opticsProEliteFeature.IsActivated)
            {
                // With the elite feature, several settings may be enabled. If the selected one was
                // disabled, selection moves to another enabled setting. Otherwise the selected one
                // may be disabled only while another setting is still enabled.
                OutputSettingViewModel enabledOutputSetting = this.OutputSettings.FirstOrDefault(x => x != this.selectedOutputSetting && x.IsEnabled);
                if (sender == this.selectedOutputSetting && !this.selectedOutputSetting.IsEnabled)
                {
                    this.SelectedOutputSetting = enabledOutputSetting;
                }
                else
                {
                    this.selectedOutputSetting.CanBeDisabled = enabledOutputSetting != null;
                }
            }
            else
            {
                // Without the elite feature, enabling another setting moves the selection to it
                // and disables the old one, and the new selection cannot be unchecked, so exactly
                // one setting stays enabled.
                this.SelectedOutputSetting.IsEnabled = false;
                this.SelectedOutputSetting = sender;
                this.SelectedOutputSetting.CanBeDisabled = false;
            }
        }

        private void DisableMultipleOutputIfNeeded()
        {
            var enabledSettings = this.OutputSettings.Where(x => x.IsEnabled).ToArray();

            // Without the elite feature, two or more enabled settings are reduced to the first
            // setting in the list alone.
            if (!this.opticsProEliteFeature.IsActivated && enabledSettings.Length > 1)
            {
                enabledSettings.ForEach(x => x.IsEnabled = false);
                this.OutputSettings.First().IsEnabled = true;
            }
        }
    }
}
