/*
 * Stages the desired processing-unit count of a wrapped processing-optimizer view model.
 * DesiredProcessingUnitCount reads and writes desiredProcessingUnitCount between BeginEdit and
 * EndEdit, and the wrapped object otherwise. MaxProcessingUnitCount and ProcessingUnits are read
 * live. BeginEditTemplateMethod copies the count in, and EndEditTemplateMethod writes it back
 * before the base step.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

    using PelveNex.DataBinding.Extensions;

    public class EditableProcessingOptimizerViewModel : EditablePreferencesViewModel<IProcessingOptimizerViewModel>, IProcessingOptimizerViewModel
    {
        #region Constructors

        public EditableProcessingOptimizerViewModel(IProcessingOptimizerViewModel editable)
            : base(editable)
        {
        }
        #endregion
        #region External sources - IProcessingOptimizerViewModel

        public uint MaxProcessingUnitCount
        {
            get { return this.Editable.MaxProcessingUnitCount; }
        }

        /// <summary>
        /// The value is stored or forwarded as given, with no check against MaxProcessingUnitCount
        /// here; a change notification is raised in both modes.
        /// </summary>
        public uint DesiredProcessingUnitCount
        {
            get
            {
                if (this.IsEditing)
                {
                    return this.desiredProcessingUnitCount;
                }

                return this.Editable.DesiredProcessingUnitCount;
            }

            set
            {
                if (this.IsEditing)
                {
                    this.desiredProcessingUnitCount = value;
                }
                else
                {
                    this.Editable.DesiredProcessingUnitCount = value;
                }

                this.RaisePropertyChanged(() => DesiredProcessingUnitCount);
            }
        }

        /// <summary>
        /// The wrapped collection itself is returned, so changes made through it are not staged and
        /// are not undone by CancelEdit.
        /// </summary>
        public ICollection<double> ProcessingUnits
        {
            get
            {
                return this.Editable.ProcessingUnits;
            }
        }

        #endregion

        #region EditableViewModel<ProcessingOptimizer> Overrides

        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            this.desiredProcessingUnitCount = this.Editable.DesiredProcessingUnitCount;
        }

        protected override void EndEditTemplateMethod()
        {
            // Runs while IsEditing is still true, so the staged count reaches the wrapped object
            // before editing ends.
            this.Editable.DesiredProcessingUnitCount = this.desiredProcessingUnitCount;

            base.EndEditTemplateMethod();
        }
        #endregion

        #region Fields

        private uint desiredProcessingUnitCount;
        #endregion
    }
}
