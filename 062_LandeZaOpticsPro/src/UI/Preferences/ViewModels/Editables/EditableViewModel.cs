/*
 * Base for wrappers that stage changes to another view model through IEditableObject. The wrapped
 * object is fixed at construction. If it implements INotifyPropertyChanged, its notifications are
 * re-raised from the wrapper until Cleanup detaches them. BeginEdit, EndEdit and CancelEdit switch
 * IsEditing under a lock and ignore calls made in the wrong state. They also call template methods
 * that subclasses override to copy, commit or discard their staged fields.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System;
    using System.ComponentModel;

    using PelveNex.ViewModel;

    public abstract class EditableViewModel<TEditable> : ViewModelBase, IEditableObject
        where TEditable : class
    {
        protected EditableViewModel(TEditable editable)
        {
            if (editable == null) { throw new ArgumentNullException(nameof(editable)); }

            this.editable = editable;

            var npc = this.Editable as INotifyPropertyChanged;
            if (npc != null)
            {
                npc.PropertyChanged += EditablePropertyChanged;
            }
        }

        #region Sync Helpers
        protected object SyncObject
        {
            get { return this.syncObject; }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Detaches from the wrapped object, cleans it up if it is a ViewModelBase, then cleans up
        /// this instance.
        /// </summary>
        public override void Cleanup()
        {
            var npc = this.Editable as INotifyPropertyChanged;
            if (npc != null)
            {
                npc.PropertyChanged -= EditablePropertyChanged;
            }

            var viewModelBase = this.Editable as ViewModelBase;
            viewModelBase?.Cleanup();

            base.Cleanup();
        }

        #endregion

        #region IEditableObject

        /// <summary>
        /// A second BeginEdit while already editing returns early, so staged values are not copied
        /// again. IsEditing is set before the template runs.
        /// </summary>
        public virtual void BeginEdit()
        {
            lock (this.SyncObject)
            {
                if (this.IsEditing) { return; }

                this.IsEditing = true;

                this.BeginEditTemplateMethod();
            }
        }

        /// <summary>
        /// The template runs while IsEditing is still true, so subclass getters still return staged
        /// values during the commit; the flag is cleared afterwards. Without an open edit, nothing
        /// happens.
        /// </summary>
        public virtual void EndEdit()
        {
            lock (this.SyncObject)
            {
                if (!this.IsEditing) { return; }

                this.EndEditTemplateMethod();

                this.IsEditing = false;
            }
        }

        /// <summary>
        /// Only the flag is cleared after the template; staged fields keep their values until the
        /// next BeginEdit overwrites them.
        /// </summary>
        public virtual void CancelEdit()
        {
            lock (this.SyncObject)
            {
                if (!this.IsEditing) { return; }

                this.CancelEditTemplateMethod();

                this.IsEditing = false;
            }
        }

        #endregion
        #region Edit methods

        protected virtual void BeginEditTemplateMethod()
        {
        }

        protected virtual void EndEditTemplateMethod()
        {
        }

        protected virtual void CancelEditTemplateMethod()
        {
        }

        #endregion
        #region Event handling

        /// <summary>
        /// Re-raises the wrapped object's notification under the same name from this wrapper, so
        /// bindings to the wrapper refresh.
        /// </summary>
        protected virtual void EditablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            RaisePropertyChanged(e.PropertyName);
        }

        #endregion
        #region Properties

        protected TEditable Editable
        {
            get { return this.editable; }
        }

        protected bool IsEditing
        {
            get { return this.editing; }
            private set
            {
                this.editing = value;
            }
        }

        #endregion

        #region Fields

        private readonly TEditable editable;
        private bool editing;
        private readonly object syncObject = new object();
        #endregion
    }
}
