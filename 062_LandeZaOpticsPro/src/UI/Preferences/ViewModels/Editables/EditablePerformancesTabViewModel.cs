/*
 * Wraps the performances tab and passes edit transactions down to four child view models: cache
 * service, UI settings, processing optimizer and acceleration settings. The children come from the
 * wrapped tab, and each is driven only if it implements IEditableObject; others are skipped
 * silently. The tab stages nothing itself, so BeginEdit, EndEdit and CancelEdit on this wrapper
 * mean the same call on each editable child.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System.ComponentModel;
    using System.Windows.Input;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

    public class EditablePerformancesTabViewModel : EditablePreferencesViewModel<IPerformancesTabViewModel>, IPerformancesTabViewModel
    {
        public EditablePerformancesTabViewModel(IPerformancesTabViewModel editable)
            : base(editable)
        {
        }

        #region External sources - IPerformancesTabViewModel

        /// <summary>
        /// Returns the wrapped tab's child as is; the edit cascade works on whatever object this
        /// yields.
        /// </summary>
        public ICacheServiceViewModel CacheService
        {
            get { return this.Editable.CacheService; }
        }

        public IUISettingsViewModel UISettings
        {
            get { return this.Editable.UISettings; }
        }

        public ICommand BrowseCommand
        {
            get { return this.Editable.BrowseCommand; }
        }

        public IProcessingOptimizerViewModel ProcessingOptimizer
        {
            get { return this.Editable.ProcessingOptimizer; }
        }

        public IAccelerationSettingsViewModel AccelerationSettings
        {
            get { return this.Editable.AccelerationSettings; }
        }

        /// <summary>
        /// Forwarded at once, outside the edit transaction.
        /// </summary>
        public void Browse()
        {
            this.Editable.Browse();
        }

        #endregion

        #region EditableViewModel<IPerformancesTabViewModel>

        /// <summary>
        /// The base step runs first, then each child opens its own edit. A child already editing
        /// ignores the repeat call if it derives from EditableViewModel.
        /// </summary>
        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            (this.CacheService as IEditableObject)?.BeginEdit();
            (this.UISettings as IEditableObject)?.BeginEdit();
            (this.ProcessingOptimizer as IEditableObject)?.BeginEdit();
            (this.AccelerationSettings as IEditableObject)?.BeginEdit();
        }

        /// <summary>
        /// Children commit their staged values before the base step, so the wrapped objects hold
        /// the new values by the time this level finishes.
        /// </summary>
        protected override void EndEditTemplateMethod()
        {
            (this.CacheService as IEditableObject)?.EndEdit();
            (this.UISettings as IEditableObject)?.EndEdit();
            (this.ProcessingOptimizer as IEditableObject)?.EndEdit();
            (this.AccelerationSettings as IEditableObject)?.EndEdit();

            base.EndEditTemplateMethod();
        }

        protected override void CancelEditTemplateMethod()
        {
            (this.CacheService as IEditableObject)?.CancelEdit();
            (this.UISettings as IEditableObject)?.CancelEdit();
            (this.ProcessingOptimizer as IEditableObject)?.CancelEdit();
            (this.AccelerationSettings as IEditableObject)?.CancelEdit();

            base.CancelEditTemplateMethod();
        }

        #endregion EditableViewModel<IPerformancesTabViewModel>
    }
}
