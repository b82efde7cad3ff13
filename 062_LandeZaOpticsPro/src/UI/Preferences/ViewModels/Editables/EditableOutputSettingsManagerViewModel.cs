/*
 * Stages the preserve-XMP-sidecar flag of a wrapped output-settings view model. The flag reads and
 * writes preserveXmpSidecar between BeginEdit and EndEdit, and the wrapped object otherwise.
 * BeginEditTemplateMethod and EndEditTemplateMethod copy the value in and back.
 * EditablePropertyChanged refreshes the staged copy when the wrapped object reports a change to
 * it.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
    using PelveNex.DataBinding.Extensions;

    public class EditableOutputSettingsManagerViewModel : EditablePreferencesViewModel<IOutputSettingsManagerViewModel>, IOutputSettingsManagerViewModel
    {
        #region Constructors

        public EditableOutputSettingsManagerViewModel(IOutputSettingsManagerViewModel editable)
            : base(editable)
        {
        }

        #endregion
        #region External sources - IOutputSettingsManagerViewModel

        /// <summary>
        /// Outside editing, a set goes to the wrapped object at once; a notification is raised
        /// either way.
        /// </summary>
        public bool PrefsPreserveXmpSidecar
        {
            get
            {
                if (this.IsEditing)
                {
                    return this.preserveXmpSidecar;
                }

                return this.Editable.PrefsPreserveXmpSidecar;
            }

            set
            {
                if (this.IsEditing)
                {
                    this.preserveXmpSidecar = value;
                }
                else
                {
                    this.Editable.PrefsPreserveXmpSidecar = value;
                }

                this.RaisePropertyChanged(() => PrefsPreserveXmpSidecar);
            }
        }

        #endregion

        #region EditableViewModel<IOutputSettingsManagerViewModel> Overrides

        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            this.preserveXmpSidecar = this.Editable.PrefsPreserveXmpSidecar;
        }

        protected override void EndEditTemplateMethod()
        {
            // Written back while IsEditing is still true, before the base step.
            this.Editable.PrefsPreserveXmpSidecar = this.preserveXmpSidecar;

            base.EndEditTemplateMethod();
        }
        #endregion

        #region Event handling

        /// <summary>
        /// The incoming name is compared with the name taken from the property expression; only on
        /// a match is the staged value overwritten, which replaces any uncommitted edit. The base
        /// call then re-raises the notification once the field is current.
        /// </summary>
        protected override void EditablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            string propertyName = e.PropertyName;
            if (propertyName.Equals(PropertyChangedExtension.GetPropertyNameFromExpression<IOutputSettingsManagerViewModel>(x => x.PrefsPreserveXmpSidecar)))
            {
                this.preserveXmpSidecar = this.Editable.PrefsPreserveXmpSidecar;
            }

            base.EditablePropertyChanged(sender, e);
        }
        #endregion

        #region Fields

        private bool preserveXmpSidecar;
        #endregion
    }
}
