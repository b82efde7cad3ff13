/*
 * Base for preferences wrappers; it adds Save on top of the edit transaction from
 * EditableViewModel.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

    public abstract class EditablePreferencesViewModel<TEditable> : EditableViewModel<TEditable>, IPreferencesViewModel
        where TEditable : class, IPreferencesViewModel
    {
        protected EditablePreferencesViewModel(TEditable editable)
            : base(editable)
        {
        }

        /// <summary>
        /// Commits staged edits first, so the wrapped object saves the new values.
        /// </summary>
        public void Save()
        {
            this.EndEdit();

            this.Editable.Save();
        }
    }
}
