/*
 * Wraps a sidecar service view model so that its auto-load and auto-save flags can be changed in a
 * buffered edit. While IsEditing is true, both properties read and write private copies.
 * BeginEditTemplateMethod fills the copies from the wrapped object, and EndEditTemplateMethod
 * writes both back. Outside an edit, every access goes straight to the wrapped object.
 */
using System.Linq.Expressions;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    /// <summary>The EditableSidecarService view model.</summary>
    public class EditableSidecarServiceViewModel
        : EditablePreferencesViewModel<ISidecarServiceViewModel>, ISidecarServiceViewModel
    {
        /// <summary>
        /// Edit-time copies. Their values are ignored outside an edit, because the getters read the
        /// wrapped object then.
        /// </summary>
        private bool autoLoadSidecars;
        private bool autoSaveSidecars;

        /// <summary>Initializes a new instance of the <see cref="EditableSidecarServiceViewModel" /> class.</summary>
        /// <param name="editable">The editable.</param>
        public EditableSidecarServiceViewModel(ISidecarServiceViewModel editable) : base(editable)
        {
        }

        /// <summary>Auto load sidecars.</summary>
        public bool AutoLoadSidecars
        {
            // The setter raises the change notification whether the value went to the copy or to
            // the wrapped object, and even when it did not change.
            get { return IsEditing ? autoLoadSidecars : Editable.AutoLoadSidecars; }
            set
            {
                if (IsEditing)
                {
                    autoLoadSidecars = value;
                }
                else
                {
                    Editable.AutoLoadSidecars = value;
                }
                RaisePropertyChanged(() => AutoLoadSidecars);
            }
        }

        /// <summary>Auto save sidecars.</summary>
        public bool AutoSaveSidecars
        {
            get { return IsEditing ? autoSaveSidecars : Editable.AutoSaveSidecars; }
            set
            {
                if (IsEditing)
                {
                    autoSaveSidecars = value;
                }
                else
                {
                    Editable.AutoSaveSidecars = value;
                }
                RaisePropertyChanged(() => AutoSaveSidecars);
            }
        }

        /// <summary>Begins edit template method.</summary>
        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();
            // Copies are loaded after the base begin step; from here until the end step, setters
            // change only these fields.
            autoLoadSidecars = Editable.AutoLoadSidecars;
            autoSaveSidecars = Editable.AutoSaveSidecars;
        }

        /// <summary>Ends edit template method.</summary>
        protected override void EndEditTemplateMethod()
        {
            // Both flags are written back before the base end step, without being compared with
            // the current values.
            Editable.AutoLoadSidecars = autoLoadSidecars;
            Editable.AutoSaveSidecars = autoSaveSidecars;
            base.EndEditTemplateMethod();
        }
    }
}
