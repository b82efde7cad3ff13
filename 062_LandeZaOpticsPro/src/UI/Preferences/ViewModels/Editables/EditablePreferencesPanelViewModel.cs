/*
 * Wraps the main preferences panel and passes edit transactions down to its UI-settings, sidecar,
 * database and output-settings children. It also offers two commands that pick the default RAW and
 * RGB presets from a presets container. Most members pass straight through to the wrapped panel.
 * The preset commands do not use staging in this class. They set the preset on the wrapped panel's
 * UI settings right away, then raise a change so the displayed preset name is re-read.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Input;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.UI.Presets;
    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

    using Solvanex.Mvvm.Commands;

    public class EditablePreferencesPanelViewModel : EditablePreferencesViewModel<IPreferencesPanelViewModel>, IPreferencesPanelViewModel
    {
        #region Constructors

        /// <summary>
        /// The base constructor checks editable; presetsContainer is checked here, before the
        /// commands are built and the container is stored for binding.
        /// </summary>
        public EditablePreferencesPanelViewModel(IPreferencesPanelViewModel editable, IPresetsContainer presetsContainer)
            : base(editable)
        {
            if (presetsContainer == null) { throw new ArgumentNullException(nameof(presetsContainer)); }

            DefaultRawPresetCommand = new RelayCommand(this.ChangeDefaultRawPreset);
            DefaultRgbPresetCommand = new RelayCommand(this.ChangeDefaultRgbPreset);

            this.Presets = presetsContainer;
        }

        #endregion
        #region External sources - IPreferencesPanelViewModel

        public IUISettingsViewModel UISettings
        {
            get { return this.Editable.UISettings; }
        }

        public ISidecarServiceViewModel SidecarService
        {
            get { return this.Editable.SidecarService; }
        }

        public IDatabaseServiceViewModel DatabaseService
        {
            get { return this.Editable.DatabaseService; }
        }

        public Uri WebFaqLink
        {
            get { return this.Editable.WebFaqLink; }
        }

        public ICommand BrowseFolderBddCommand
        {
            get { return this.Editable.BrowseFolderBddCommand; }
        }

        public ICommand RequestNavigateCommand
        {
            get { return this.Editable.RequestNavigateCommand; }
        }

        public IOutputSettingsManagerViewModel OutputSettingsManager
        {
            get { return this.Editable.OutputSettingsManager; }
        }

        /// <summary>
        /// Shows the display name of the preset currently held by the wrapped UI settings; it is
        /// read live, not staged.
        /// </summary>
        public string DefaultRawPreset
        {
            get { return this.Editable.UISettings.DefaultRAWPreset.DisplayName; }
        }

        public string DefaultRgbPreset
        {
            get { return this.Editable.UISettings.DefaultRGBPreset.DisplayName; }
        }

        public ICommand DefaultRawPresetCommand { get; private set; }
        public ICommand DefaultRgbPresetCommand { get; private set; }

        public IPresetsContainer Presets { get; private set; }

        public void BrowseFolderBdd()
        {
            this.Editable.BrowseFolderBdd();
        }

        public void RequestNavigate(Uri uri)
        {
            this.Editable.RequestNavigate(uri);
        }

        #endregion

        #region EditableViewModel<IPreferencesPanelViewModel>

        /// <summary>
        /// The base step runs first, then each child that implements IEditableObject opens its own
        /// edit; children that do not are skipped.
        /// </summary>
        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            (this.UISettings as IEditableObject)?.BeginEdit();
            (this.SidecarService as IEditableObject)?.BeginEdit();
            (this.DatabaseService as IEditableObject)?.BeginEdit();
            (this.OutputSettingsManager as IEditableObject)?.BeginEdit();
        }

        /// <summary>
        /// Children commit before the base step; CancelEditTemplateMethod follows the same order to
        /// discard instead.
        /// </summary>
        protected override void EndEditTemplateMethod()
        {
            (this.UISettings as IEditableObject)?.EndEdit();
            (this.SidecarService as IEditableObject)?.EndEdit();
            (this.DatabaseService as IEditableObject)?.EndEdit();
            (this.OutputSettingsManager as IEditableObject)?.EndEdit();

            base.EndEditTemplateMethod();
        }

        protected override void CancelEditTemplateMethod()
        {
            (this.UISettings as IEditableObject)?.CancelEdit();
            (this.SidecarService as IEditableObject)?.CancelEdit();
            (this.DatabaseService as IEditableObject)?.CancelEdit();
            (this.OutputSettingsManager as IEditableObject)?.CancelEdit();

            base.CancelEditTemplateMethod();
        }

        #endregion EditableViewModel<IPreferencesPanelViewModel>

        /// <summary>
        /// The command parameter must be an IPreset; anything else, including null, is ignored and
        /// nothing is raised. A valid preset is written to the wrapped panel's UI settings, not to
        /// any field of this class. The DefaultRawPreset change is then raised so the shown name
        /// updates.
        /// </summary>
        private void ChangeDefaultRawPreset(object obj)
        {
            var preset = obj as IPreset;
            if (preset != null)
            {
                this.Editable.UISettings.DefaultRAWPreset = preset;
                RaisePropertiesChanged(() => DefaultRawPreset);
            }
        }

        /// <summary>
        /// Same flow as ChangeDefaultRawPreset, for the RGB default: non-IPreset parameters are
        /// dropped; otherwise DefaultRGBPreset is set and the DefaultRgbPreset change is raised.
        /// </summary>
        private void ChangeDefaultRgbPreset(object obj)
        {
            var preset = obj as IPreset;
            if (preset != null)
            {
                this.Editable.UISettings.DefaultRGBPreset = preset;
                RaisePropertiesChanged(() => DefaultRgbPreset);
            }
        }
    }
}
