/*
 * Wraps the processing preferences tab and passes edit transactions down to its
 * processing-optimizer and output-settings children, each only if it implements IEditableObject.
 * The tab stages nothing itself. The reset commands, ResetRaw and ResetRgb pass straight to the
 * wrapped tab and act at once, outside any edit.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System.ComponentModel;
    using System.Windows.Input;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

    public class EditableProcessPrefsTabViewModel : EditablePreferencesViewModel<IProcessPrefsTabViewModel>, IProcessPrefsTabViewModel
    {
        #region Constructors

        public EditableProcessPrefsTabViewModel(IProcessPrefsTabViewModel editable)
            : base(editable)
        {
        }
        #endregion

        #region External sources - IProcessPrefsTabViewModel

        public IProcessingOptimizerViewModel ProcessingOptimizer
        {
            get { return this.Editable.ProcessingOptimizer; }
        }

        public IOutputSettingsManagerViewModel OutputSettingsManager
        {
            get { return this.Editable.OutputSettingsManager; }
        }

        public ICommand ResetRawCommand
        {
            get { return this.Editable.ResetRawCommand; }
        }

        public ICommand ResetRgbCommand
        {
            get { return this.Editable.ResetRgbCommand; }
        }

        /// <summary>
        /// Forwarded immediately, even while editing.
        /// </summary>
        public void ResetRaw()
        {
            this.Editable.ResetRaw();
        }

        public void ResetRgb()
        {
            this.Editable.ResetRgb();
        }

        #endregion

        #region EditableViewModel<ProcessPrefsTabViewModel>

        /// <summary>
        /// The base step runs first, then the two children open their edits in order.
        /// </summary>
        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            (this.ProcessingOptimizer as IEditableObject)?.BeginEdit();
            (this.OutputSettingsManager as IEditableObject)?.BeginEdit();
        }

        /// <summary>
        /// Children commit before the base step, so both wrapped children hold their new values
        /// when this level ends.
        /// </summary>
        protected override void EndEditTemplateMethod()
        {
            (this.ProcessingOptimizer as IEditableObject)?.EndEdit();
            (this.OutputSettingsManager as IEditableObject)?.EndEdit();

            base.EndEditTemplateMethod();
        }

        /// <summary>
        /// Children discard their staged values; a child without IEditableObject is skipped.
        /// </summary>
        protected override void CancelEditTemplateMethod()
        {
            (this.ProcessingOptimizer as IEditableObject)?.CancelEdit();
            (this.OutputSettingsManager as IEditableObject)?.CancelEdit();

            base.CancelEditTemplateMethod();
        }

        #endregion EditableViewModel<ProcessPrefsTabViewModel>
    }
}
