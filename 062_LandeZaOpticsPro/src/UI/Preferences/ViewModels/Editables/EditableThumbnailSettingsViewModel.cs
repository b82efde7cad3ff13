/*
 * Buffers edits to six thumbnail overlay settings, each a PrefsShowThumbnail value. Every property
 * has the same shape: while IsEditing is true it reads and writes a private field, otherwise it
 * forwards to the wrapped object, and every set raises a change notification either way.
 * BeginEditTemplateMethod copies all six values in after the base begin step.
 * EndEditTemplateMethod copies all six back before the base end step, whether or not they were
 * touched. Values set during an edit reach the wrapped object only through that end step.
 */
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    /// <summary>The EditableThumbnailSettings view model.</summary>
    public class EditableThumbnailSettingsViewModel
        : EditablePreferencesViewModel<IThumbnailSettingsViewModel>, IThumbnailSettingsViewModel
    {
        /// <summary>
        /// There is one buffered field per property. The field names differ slightly from the
        /// property names; for example, showThumbnailYnp backs PrefsShowThumbnailYNP.
        /// </summary>
        private PrefsShowThumbnail showThumbnailState;
        private PrefsShowThumbnail showThumbnailYnp;
        private PrefsShowThumbnail showThumbnailStars;
        private PrefsShowThumbnail showThumbnailLandezaModule;
        private PrefsShowThumbnail showThumbnailDelete;
        private PrefsShowThumbnail showThumbnailName;

        /// <summary>Initializes a new instance of the <see cref="EditableThumbnailSettingsViewModel" /> class.</summary>
        /// <param name="editable">The editable.</param>
        public EditableThumbnailSettingsViewModel(IThumbnailSettingsViewModel editable) : base(editable)
        {
        }

        /// <summary>Gets or sets the prefs show thumbnail name.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailName
        {
            // This is the pattern every property below repeats. While editing, the getter returns
            // the field, which holds the snapshot or the latest set value. Outside an edit, it
            // returns the wrapped value.
            get { return IsEditing ? showThumbnailName : Editable.PrefsShowThumbnailName; }
            set
            {
                if (IsEditing)
                {
                    showThumbnailName = value;
                }
                else
                {
                    Editable.PrefsShowThumbnailName = value;
                }
                // Notification is raised even when the value is unchanged and whichever target
                // received it.
                RaisePropertyChanged(() => PrefsShowThumbnailName);
            }
        }

        /// <summary>Gets or sets the prefs show thumbnail state.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailState
        {
            get { return IsEditing ? showThumbnailState : Editable.PrefsShowThumbnailState; }
            set
            {
                if (IsEditing)
                {
                    showThumbnailState = value;
                }
                else
                {
                    Editable.PrefsShowThumbnailState = value;
                }
                RaisePropertyChanged(() => PrefsShowThumbnailState);
            }
        }

        /// <summary>Gets or sets the prefs show thumbnail ynp.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailYNP
        {
            // Backed by showThumbnailYnp; the name is kept exactly as the interface spells it.
            get { return IsEditing ? showThumbnailYnp : Editable.PrefsShowThumbnailYNP; }
            set
            {
                if (IsEditing)
                {
                    showThumbnailYnp = value;
                }
                else
                {
                    Editable.PrefsShowThumbnailYNP = value;
                }
                RaisePropertyChanged(() => PrefsShowThumbnailYNP);
            }
        }

        /// <summary>Gets or sets the prefs show thumbnail stars.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailStars
        {
            get { return IsEditing ? showThumbnailStars : Editable.PrefsShowThumbnailStars; }
            set
            {
                if (IsEditing)
                {
                    showThumbnailStars = value;
                }
                else
                {
                    Editable.PrefsShowThumbnailStars = value;
                }
                RaisePropertyChanged(() => PrefsShowThumbnailStars);
            }
        }

        /// <summary>Gets or sets the prefs show thumbnail landeza module.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailLandezaModule
        {
            // Same buffering as the other five; the wrapped property name is used as it stands.
            get { return IsEditing ? showThumbnailLandezaModule : Editable.PrefsShowThumbnailLandezaModule; }
            set
            {
                if (IsEditing)
                {
                    showThumbnailLandezaModule = value;
                }
                else
                {
                    Editable.PrefsShowThumbnailLandezaModule = value;
                }
                RaisePropertyChanged(() => PrefsShowThumbnailLandezaModule);
            }
        }

        /// <summary>Gets or sets the prefs show thumbnail delete.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailDelete
        {
            get { return IsEditing ? showThumbnailDelete : Editable.PrefsShowThumbnailDelete; }
            set
            {
                if (IsEditing)
                {
                    showThumbnailDelete = value;
                }
                else
                {
                    Editable.PrefsShowThumbnailDelete = value;
                }
                RaisePropertyChanged(() => PrefsShowThumbnailDelete);
            }
        }

        /// <summary>Begins edit template method.</summary>
        protected override void BeginEditTemplateMethod()
        {
            // The snapshot covers all six values. Any setter call from here until the end step
            // changes only these fields.
            base.BeginEditTemplateMethod();
            showThumbnailState = Editable.PrefsShowThumbnailState;
            showThumbnailName = Editable.PrefsShowThumbnailName;
            showThumbnailYnp = Editable.PrefsShowThumbnailYNP;
            showThumbnailStars = Editable.PrefsShowThumbnailStars;
            showThumbnailLandezaModule = Editable.PrefsShowThumbnailLandezaModule;
            showThumbnailDelete = Editable.PrefsShowThumbnailDelete;
        }

        /// <summary>Ends edit template method.</summary>
        protected override void EndEditTemplateMethod()
        {
            // Every value is written back, including ones never set during the edit, so each
            // wrapped setter runs even when the value is equal.
            Editable.PrefsShowThumbnailState = showThumbnailState;
            Editable.PrefsShowThumbnailName = showThumbnailName;
            Editable.PrefsShowThumbnailYNP = showThumbnailYnp;
            Editable.PrefsShowThumbnailStars = showThumbnailStars;
            Editable.PrefsShowThumbnailLandezaModule = showThumbnailLandezaModule;
            Editable.PrefsShowThumbnailDelete = showThumbnailDelete;
            base.EndEditTemplateMethod();
        }
    }
}
