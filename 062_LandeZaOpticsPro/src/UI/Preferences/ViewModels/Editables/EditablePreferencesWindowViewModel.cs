/*
 * Wraps the preferences window and passes edit transactions down to its three parts: the
 * preferences panel, the film-strip tab and the performances tab. Those parts stage, commit or
 * discard together when this wrapper's BeginEdit, EndEdit or CancelEdit runs. The inherited Save
 * calls EndEdit and then the wrapped window's Save. The commands, CanSave, CanCancel and Cancel
 * pass straight through.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System.ComponentModel;
    using System.Windows.Input;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

    public class EditablePreferencesWindowViewModel : EditablePreferencesViewModel<IPreferencesWindowViewModel>, IPreferencesWindowViewModel
    {
        public EditablePreferencesWindowViewModel(IPreferencesWindowViewModel editable)
            : base(editable)
        {
        }

        #region External sources - IPreferencesWindowViewModel

        /// <summary>
        /// Pass-through; the edit cascade acts on the object returned here.
        /// </summary>
        public IPreferencesPanelViewModel PreferencesPanel
        {
            get { return Editable.PreferencesPanel; }
        }

        public IFilmStripPrefsTabViewModel FilmStripPrefsTab
        {
            get { return this.Editable.FilmStripPrefsTab; }
        }

        public IPerformancesTabViewModel PerformancesTab
        {
            get { return this.Editable.PerformancesTab; }
        }

        public ICommand SaveCommand
        {
            get { return this.Editable.SaveCommand; }
        }

        public ICommand CancelCommand
        {
            get { return this.Editable.CancelCommand; }
        }

        public bool CanSave()
        {
            return this.Editable.CanSave();
        }

        public bool CanCancel()
        {
            return this.Editable.CanCancel();
        }

        /// <summary>
        /// Forwarded to the wrapped window as is; this wrapper's CancelEdit is a separate call.
        /// </summary>
        public void Cancel()
        {
            this.Editable.Cancel();
        }

        #endregion

        #region EditableViewModel<IPreferencesWindowViewModel>

        /// <summary>
        /// The base step runs first, then each part that implements IEditableObject opens its edit;
        /// parts that do not are skipped.
        /// </summary>
        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            (this.PreferencesPanel as IEditableObject)?.BeginEdit();
            (this.FilmStripPrefsTab as IEditableObject)?.BeginEdit();
            (this.PerformancesTab as IEditableObject)?.BeginEdit();
        }

        /// <summary>
        /// Parts commit before the base step; CancelEditTemplateMethod below keeps the same order
        /// when discarding.
        /// </summary>
        protected override void EndEditTemplateMethod()
        {
            (this.PreferencesPanel as IEditableObject)?.EndEdit();
            (this.FilmStripPrefsTab as IEditableObject)?.EndEdit();
            (this.PerformancesTab as IEditableObject)?.EndEdit();

            base.EndEditTemplateMethod();
        }

        protected override void CancelEditTemplateMethod()
        {
            (this.PreferencesPanel as IEditableObject)?.CancelEdit();
            (this.FilmStripPrefsTab as IEditableObject)?.CancelEdit();
            (this.PerformancesTab as IEditableObject)?.CancelEdit();

            base.CancelEditTemplateMethod();
        }

        #endregion EditableViewModel<IPreferencesWindowViewModel>
    }
}
