/*
 * Stages edits to the database folder setting of a wrapped database-service view model. FolderBDD
 * reads and writes folderBdd between BeginEdit and EndEdit, and the wrapped object otherwise,
 * while DatabaseFolderPath is always read live. BeginEditTemplateMethod copies the wrapped value
 * in, and EndEditTemplateMethod writes it back before the base step.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System.Linq.Expressions;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
    using PelveNex.DataBinding.Extensions;

    public class EditableDatabaseServiceViewModel : EditablePreferencesViewModel<IDatabaseServiceViewModel>, IDatabaseServiceViewModel
    {
        #region Constructors

        public EditableDatabaseServiceViewModel(IDatabaseServiceViewModel editable)
            : base(editable)
        {
        }
        #endregion

        #region External sources - IDatabaseServiceViewModel

        /// <summary>
        /// Read-only pass-through; it is not part of the staged state, so CancelEdit does not
        /// affect it.
        /// </summary>
        public string DatabaseFolderPath
        {
            get { return this.Editable.DatabaseFolderPath; }
        }

        /// <summary>
        /// No EditablePropertyChanged override refreshes folderBdd, so during editing this getter
        /// returns the staged value even if the wrapped object changes.
        /// </summary>
        public string FolderBDD
        {
            get
            {
                if (this.IsEditing)
                {
                    return this.folderBdd;
                }

                return this.Editable.FolderBDD;
            }

            set
            {
                if (this.IsEditing)
                {
                    this.folderBdd = value;
                }
                else
                {
                    this.Editable.FolderBDD = value;
                }

                RaisePropertyChanged(() => FolderBDD);
            }
        }

        #endregion

        #region EditableViewModel<IDatabaseServiceViewModel> Overrides

        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            this.folderBdd = this.Editable.FolderBDD;
        }

        protected override void EndEditTemplateMethod()
        {
            this.Editable.FolderBDD = this.folderBdd;

            base.EndEditTemplateMethod();
        }
        #endregion
        #region Fields

        private string folderBdd;
        #endregion
    }
}
