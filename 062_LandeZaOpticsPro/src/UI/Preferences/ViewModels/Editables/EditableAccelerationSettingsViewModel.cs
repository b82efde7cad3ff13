/*
 * Wraps an acceleration-settings view model so the GPU and OpenCL choices can be staged, then
 * committed or dropped. Between BeginEdit and EndEdit the two toggles read and write private
 * fields. Outside an edit they go straight to the wrapped object. BeginEditTemplateMethod copies
 * the wrapped values into the fields, and EndEditTemplateMethod writes them back. The availability
 * and recommendation flags are always read live from the wrapped object.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    using System.Linq.Expressions;

    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
    using PelveNex.DataBinding.Extensions;

    public class EditableAccelerationSettingsViewModel : EditablePreferencesViewModel<IAccelerationSettingsViewModel>, IAccelerationSettingsViewModel
    {
        #region Constructors

        public EditableAccelerationSettingsViewModel(IAccelerationSettingsViewModel editable)
            : base(editable)
        {
        }

        #endregion
        #region External sources - IAccelerationSettingsViewModel

        /// <summary>
        /// While editing, the value lives only in gpuAcceleration; outside editing, the wrapped
        /// object is changed at once. In both cases a change notification for this property is
        /// raised.
        /// </summary>
        public bool PrefsGPUAcceleration
        {
            get
            {
                if (this.IsEditing)
                {
                    return this.gpuAcceleration;
                }

                return this.Editable.PrefsGPUAcceleration;
            }

            set
            {
                if (this.IsEditing)
                {
                    this.gpuAcceleration = value;
                }
                else
                {
                    this.Editable.PrefsGPUAcceleration = value;
                }

                this.RaisePropertyChanged(() => PrefsGPUAcceleration);
            }
        }

        public bool PrefsOpenCLAcceleration
        {
            get
            {
                if (this.IsEditing)
                {
                    return this.openCLAcceleration;
                }

                return this.Editable.PrefsOpenCLAcceleration;
            }

            set
            {
                if (this.IsEditing)
                {
                    this.openCLAcceleration = value;
                }
                else
                {
                    this.Editable.PrefsOpenCLAcceleration = value;
                }

                RaisePropertyChanged(() => PrefsOpenCLAcceleration);
                // ShowOpenClSlowerWarning is derived from this property, so it gets its own
                // notification; without it, a bound warning would keep its old state.
                RaisePropertyChanged(() => ShowOpenClSlowerWarning);
            }
        }

        public bool PrefsForceOpenCLAcceleration
        {
            get { return this.Editable.PrefsForceOpenCLAcceleration; }
        }

        public bool OpenClAvailable
        {
            get { return this.Editable.OpenClAvailable; }
        }

        public bool OpenClRecommended
        {
            get { return this.Editable.OpenClRecommended; }
        }

        public bool ShowOpenClSlowerWarning
        {
            // Example: OpenCL on while OpenClRecommended is false gives true; OpenCL off, or
            // OpenCL on while recommended, gives false. While editing, the staged OpenCL value is
            // used.
            get { return (this.PrefsOpenCLAcceleration && !this.OpenClRecommended); }
        }

        public bool GpuAvailable
        {
            get { return this.Editable.GpuAvailable; }
        }

        #endregion

        #region EditableViewModel<IAccelerationSettingsViewModel> Overrides

        protected override void BeginEditTemplateMethod()
        {
            base.BeginEditTemplateMethod();

            this.gpuAcceleration = this.Editable.PrefsGPUAcceleration;
            this.openCLAcceleration = this.Editable.PrefsOpenCLAcceleration;
        }

        protected override void EndEditTemplateMethod()
        {
            // Both staged values are written back before the base step runs, while IsEditing is
            // still true.
            this.Editable.PrefsGPUAcceleration = this.gpuAcceleration;
            this.Editable.PrefsOpenCLAcceleration = this.openCLAcceleration;

            base.EndEditTemplateMethod();
        }
        #endregion

        #region Fields
        private bool gpuAcceleration;
        private bool openCLAcceleration;
        #endregion
    }
}
