/*
 * Buffers edits to the film strip preferences tab so they can be committed or discarded together.
 * Only the display ICC profile is held locally. The UI and thumbnail settings are child view
 * models taken from the wrapped object, and when they implement IEditableObject, this class's
 * begin, end and cancel steps are passed on to them. One commit or cancel therefore reaches all
 * three. The ICC list and the profile check pass straight through to the wrapped object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using LandeZa.OpticsPro.UI.Preferences.Interfaces;
using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    /// <summary>The EditableFilmStripPrefsTab view model.</summary>
    public class EditableFilmStripPrefsTabViewModel
        : EditablePreferencesViewModel<IFilmStripPrefsTabViewModel>, IFilmStripPrefsTabViewModel
    {
        /// <summary>
        /// Copy of the display ICC profile used while IsEditing is true. It is loaded in
        /// BeginEditTemplateMethod and written back only in EndEditTemplateMethod.
        /// </summary>
        private ImageIccProfile currentDisplayIcc;

        /// <summary>Initializes a new instance of the <see cref="EditableFilmStripPrefsTabViewModel" /> class.</summary>
        /// <param name="editable">The editable.</param>
        public EditableFilmStripPrefsTabViewModel(IFilmStripPrefsTabViewModel editable) : base(editable)
        {
        }

        /// <summary>Gets the UI settings.</summary>
        public IUISettingsViewModel UISettings
        {
            get { return Editable.UISettings; }
        }

        /// <summary>Gets the thumbnail settings.</summary>
        public IThumbnailSettingsViewModel ThumbnailSettings
        {
            get { return Editable.ThumbnailSettings; }
        }

        /// <summary>Gets or sets the current display icc.</summary>
        public ImageIccProfile CurrentDisplayIcc
        {
            // While editing, reads and writes use the local copy and leave the wrapped object
            // untouched until the edit ends; otherwise they pass through. The change notification
            // is raised in both cases.
            get { return IsEditing ? currentDisplayIcc : Editable.CurrentDisplayIcc; }
            set
            {
                if (IsEditing)
                {
                    currentDisplayIcc = value;
                }
                else
                {
                    Editable.CurrentDisplayIcc = value;
                }
                RaisePropertyChanged(() => CurrentDisplayIcc);
            }
        }

        /// <summary>Gets the icc s.</summary>
        public IEnumerable<IDopIccProfile> Iccs
        {
            get { return Editable.Iccs; }
        }

        /// <summary>Check display icc profile.</summary>
        ///
        /// <returns>True if it succeeds, false if it fails.</returns>
        public bool CheckDisplayIccProfile()
        {
            return Editable.CheckDisplayIccProfile();
        }

        /// <summary>Begins edit template method.</summary>
        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            // A child that does not implement IEditableObject is skipped, so changes made to it
            // take effect at once rather than waiting for a commit.
            var ui = UISettings as IEditableObject;
            if (null != ui)
            {
                ui.BeginEdit();
            }

            var thumb = ThumbnailSettings as IEditableObject;
            if (null != thumb)
            {
                thumb.BeginEdit();
            }

            // The snapshot is taken after the children begin editing. A cancel never writes this
            // copy back, and the next begin overwrites it.
            currentDisplayIcc = Editable.CurrentDisplayIcc;
        }

        /// <summary>Ends edit template method.</summary>
        protected override void EndEditTemplateMethod()
        {
            // The profile and both children are committed before the base end step runs.
            Editable.CurrentDisplayIcc = currentDisplayIcc;
            var ui = UISettings as IEditableObject;
            if (null != ui)
            {
                ui.EndEdit();
            }
            var thumb = ThumbnailSettings as IEditableObject;
            if (null != thumb)
            {
                thumb.EndEdit();
            }
            // The base end step runs last, after every buffered value has reached the wrapped
            // object.
            base.EndEditTemplateMethod();
        }

        /// <summary>Cancel edit template method.</summary>
        protected override void CancelEditTemplateMethod()
        {
            var ui = UISettings as IEditableObject;
            if (null != ui)
            {
                ui.CancelEdit();
            }

            var thumb = ThumbnailSettings as IEditableObject;
            if (null != thumb)
            {
                thumb.CancelEdit();
            }
            // Cancel only passes on to the children; the buffered profile is simply not written
            // back.
            base.CancelEditTemplateMethod();
        }
    }
}
