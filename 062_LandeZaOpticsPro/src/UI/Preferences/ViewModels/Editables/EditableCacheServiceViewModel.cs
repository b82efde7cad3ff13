/*
 * Stages edits to the cache location and cache size of a wrapped cache-service view model. The
 * limits, current usage and clear command pass straight through. The two editable properties use
 * private fields between BeginEdit and EndEdit, and the wrapped object otherwise.
 * EditablePropertyChanged keeps those fields in step with the wrapped object, so a change made
 * there also shows through this wrapper during editing. The notification is then re-raised by the
 * base class.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Input;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
    using PelveNex.DataBinding.Extensions;

    public class EditableCacheServiceViewModel : EditablePreferencesViewModel<ICacheServiceViewModel>, ICacheServiceViewModel
    {
        #region Constructors

        public EditableCacheServiceViewModel(ICacheServiceViewModel editable)
            : base(editable)
        {
        }

        #endregion
        #region External sources - ICacheServiceViewModel

        public int CacheMinSize
        {
            get { return this.Editable.CacheMinSize; }
        }

        public int CacheMaxSize
        {
            get { return this.Editable.CacheMaxSize; }
        }

        public int CacheDefaultSize
        {
            get { return this.Editable.CacheDefaultSize; }
        }

        /// <summary>
        /// Reads and writes go to cacheLocationPath only while editing; outside editing they reach
        /// the wrapped object directly. A notification is raised in both cases.
        /// </summary>
        public string CacheLocationPath
        {
            get
            {
                if (this.IsEditing)
                {
                    return this.cacheLocationPath;
                }

                return this.Editable.CacheLocationPath;
            }

            set
            {
                if (this.IsEditing)
                {
                    this.cacheLocationPath = value;
                }
                else
                {
                    this.Editable.CacheLocationPath = value;
                }

                this.RaisePropertyChanged(() => CacheLocationPath);
            }
        }

        /// <summary>
        /// No bounds check against CacheMinSize or CacheMaxSize happens here; the value is stored
        /// or forwarded as given.
        /// </summary>
        public int CacheSize
        {
            get
            {
                if (this.IsEditing)
                {
                    return this.cacheSize;
                }

                return this.Editable.CacheSize;
            }

            set
            {
                if (this.IsEditing)
                {
                    this.cacheSize = value;
                }
                else
                {
                    this.Editable.CacheSize = value;
                }

                this.RaisePropertyChanged(() => CacheSize);
            }
        }

        public ulong CurrentCacheSize
        {
            get { return this.Editable.CurrentCacheSize; }
        }

        public ulong CurrentCacheSizeMB
        {
            get { return this.Editable.CurrentCacheSizeMB; }
        }

        public ICommand ClearCommand
        {
            get { return this.Editable.ClearCommand; }
        }

        /// <summary>
        /// Clearing is forwarded immediately; it is not staged and is not undone by CancelEdit.
        /// </summary>
        public void Clear()
        {
            this.Editable.Clear();
        }

        #endregion

        #region EditableViewModel<ICacheServiceViewModel> Overrides

        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            this.cacheLocationPath = this.Editable.CacheLocationPath;
            this.cacheSize = this.Editable.CacheSize;
        }

        protected override void EndEditTemplateMethod()
        {
            this.Editable.CacheLocationPath = this.cacheLocationPath;
            this.Editable.CacheSize = this.cacheSize;

            base.EndEditTemplateMethod();
        }
        #endregion

        #region Event handling

        /// <summary>
        /// A change in the wrapped object overwrites the matching staged field, so an uncommitted
        /// edit to that property is replaced by the wrapped value. The field is updated before the
        /// base call re-raises the notification, so listeners that re-read the property see the new
        /// value.
        /// </summary>
        protected override void EditablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            string propertyName = e.PropertyName;
            if (propertyName.Equals(nameof(this.Editable.CacheLocationPath)))
            {
                this.cacheLocationPath = this.Editable.CacheLocationPath;
            }
            else if (propertyName.Equals(nameof(this.Editable.CacheSize)))
            {
                this.cacheSize = this.Editable.CacheSize;
            }

            base.EditablePropertyChanged(sender, e);
        }

        #endregion
        #region Fields

        /// <summary>
        /// Staged copies, filled by BeginEditTemplateMethod and refreshed by
        /// EditablePropertyChanged.
        /// </summary>
        private string cacheLocationPath;
        private int cacheSize;

        #endregion
    }
}
