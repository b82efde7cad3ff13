/*
 * Binds the palette to the hilite recovery settings through the base class's Controller, reading
 * and writing each value by a lambda selector. When a controller is attached, it subscribes to
 * feedback events, loads the exposure bias default and range, and locks the mode unless editing a
 * preset or the source is RAW. It then derives IsGlobalAuto from the mode. While global auto is
 * on, ExposureBias shows the analysis output, and a manual edit drops the mode to None. Cleanup
 * removes the feedback subscription.
 */
using System.Collections.Generic;
using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.HiliteRecovery.ViewModel
{
    public class HiliteRecoveryViewModel : CorrectionPaletteViewModelBase<IHiliteRecoveryCorrection>
    {
        /// <summary>
        /// Array order is the order the modes are offered, so None comes last although it is the
        /// enum's first member; static because it never changes.
        /// </summary>
        private static readonly IEnumerable<HiliteRecoveryMode> HiliteRecoveryModesCache = new[]
                                                                                               {
                                                                                                   HiliteRecoveryMode.Slight
                                                                                                   ,
                                                                                                   HiliteRecoveryMode.
                                                                                                       Medium,
                                                                                                   HiliteRecoveryMode.
                                                                                                       Strong,
                                                                                                   HiliteRecoveryMode.
                                                                                                       AutoExposure
                                                                                                   ,
                                                                                                   HiliteRecoveryMode.
                                                                                                       None
                                                                                               };

        /// <summary>
        /// Starts true so Mode reads and writes the stored value until UpdateRawOrRgbMode decides
        /// during ControllerInitialized.
        /// </summary>
        private bool canChangeHiliteRecoveryMode = true;

        public override bool Active
        {
            get
            {
                return this.Controller.GetValueOrDefault<IHiliteRecoveryCorrection, bool>(c => c.Active);
            }

            set
            {
                this.Controller.SetValue<IHiliteRecoveryCorrection>(c => c.Active, value);
            }
        }

        public HiliteRecoveryMode Mode
        {
            get
            {
                // While locked (non-RAW source outside preset edition), the palette shows None
                // whatever value is stored.
                if (!this.CanChangeHiliteRecoveryMode)
                {
                    return HiliteRecoveryMode.None;
                }

                return this.Controller.GetValueOrDefault<IHiliteRecoveryCorrection, HiliteRecoveryMode>(c => c.Mode);
            }

            set
            {
                // Writes are dropped while locked, so a binding cannot push an automatic mode onto
                // a non-RAW item.
                if(this.CanChangeHiliteRecoveryMode)
                {
                    this.Controller.SetValue<IHiliteRecoveryCorrection>(c => c.Mode, value);
                }                
            }
        }
        

        public float ExposureBias
        {
            get
            {
                // In global auto with an analysis result present, the computed bias is shown
                // instead of the user's; if fetching it fails, the stored ExposureBias is used.
                // For example, mode Medium with output 1.3 shows 1.3 even when the stored bias is
                // 0.
                if (this.IsGlobalAuto && this.Controller.HasFeedbackValue<IHiliteRecoveryCorrection>(c => c.ExposureBiasOutput))
                {
                    return this.Controller.TryGetFeedbackValue<IHiliteRecoveryCorrection>(c => c.ExposureBiasOutput, out var exposureBiasOutput) ? (float)exposureBiasOutput : this.Controller.GetValueOrDefault<IHiliteRecoveryCorrection, float>(c => c.ExposureBias);
                }
                else
                {
                    return this.Controller.GetValueOrDefault<IHiliteRecoveryCorrection, float>(c => c.ExposureBias);
                }
            }

            set
            {
                // Compares with the displayed value, which may be the analysis output, so
                // re-setting what is on screen neither writes nor leaves auto mode.
                if (this.ExposureBias == value)
                {
                    return;
                }

                // Editing the bias in an auto mode sets the mode to None first, so the user's
                // value rather than the analysis output applies afterwards.
                if (this.IsGlobalAuto)
                {
                    this.Mode = HiliteRecoveryMode.None;
                }

                this.Controller.SetValue<IHiliteRecoveryCorrection>(c => c.ExposureBias, value);
            }
        }
        
        /// <summary>
        /// Gets the available hilite recovery modes
        /// </summary>
        /// <value>The available hilite recovery modes.</value>
        public IEnumerable<HiliteRecoveryMode> AvailableHiliteRecoveryModes
        {
            get
            {
                return HiliteRecoveryModesCache;
            }
        }

        /// <summary>
        /// Gets the default value
        /// </summary>
        /// <value>The default value.</value>
        public float DefaultExposureBias
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the minimum value
        /// </summary>
        /// <value>The min value.</value>
        public float MinExposureBias
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the maximum value
        /// </summary>
        /// <value>The max value.</value>
        public float MaxExposureBias
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether hilight recovery can be modified (in RAW).
        /// </summary>
        /// <value>
        ///   <c>true</c> if [can change hilight recovery mode]; otherwise, <c>false</c>.
        /// </value>
        public bool CanChangeHiliteRecoveryMode
        {
            get
            {
                return this.canChangeHiliteRecoveryMode;
            }

            // No equality check, so every assignment raises the notification that refreshes
            // bindings such as the mode selector's enabled state.
            private set
            {
                this.canChangeHiliteRecoveryMode = value;
                this.RaisePropertyChanged(() => this.CanChangeHiliteRecoveryMode);
            }
        }

        /// <summary>
        /// Hook called when the view model has its controller set.
        /// </summary>
        /// <param name="newController">The new instance of the controller</param>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            // Removed again in Cleanup through this.Controller, so Cleanup must run while the same
            // controller is still attached or the handler stays subscribed.
            this.Controller.FeedbackValuesChanged += this.FeedbackValuesChanged;

            this.InitMinMaxDefault();

            // Order matters: UpdateGlobalAuto reads CanChangeHiliteRecoveryMode, so the RAW check
            // must run first.
            this.UpdateRawOrRgbMode(newController);
            this.UpdateGlobalAuto();
        }

        /// <summary>
        /// Hook called when the view model must release objects or events.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            this.Controller.FeedbackValuesChanged -= this.FeedbackValuesChanged;
        }

        /// <summary>
        /// Callback for when value changed
        /// </summary>
        /// <param name="correctionType">Correction type </param>
        /// <param name="propertyName">Name of property that has changed</param>        
        protected override void ControllerValueChanged(System.Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            // Only a Mode change can alter IsGlobalAuto; the literal "Mode" must match the
            // property name.
            if (typeof(IHiliteRecoveryCorrection) == correctionType && propertyName == "Mode")
            {
                this.UpdateGlobalAuto();
            }
        }

        /// <summary>
        /// Feedback values changed
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <param name="source">Source</param>
        private void FeedbackValuesChanged(Dictionary<System.Type, List<string>> parameters, UpdateSource source)
        {
            // Reacts only to feedback from processing, while the correction is active and no
            // preset is being edited.
            if (source != UpdateSource.Process || !this.Active || this.IsPresetEdition)
            {
                return;
            }

            if (this.Controller.HasFeedbackValue<IHiliteRecoveryCorrection>(c => c.ExposureBiasOutput))
            {
                // Stores nothing; the notification makes the binding call the ExposureBias getter,
                // which fetches the new output.
                this.RaisePropertyChanged(() => this.ExposureBias);
            }
        }

        private void InitMinMaxDefault()
        {
            // Without a default value, DefaultExposureBias keeps 0.
            if (this.Controller.HasDefaultValue<IHiliteRecoveryCorrection>(c => c.ExposureBias))
            {
                this.DefaultExposureBias = (float)this.Controller.GetDefaultValue<IHiliteRecoveryCorrection>(c => c.ExposureBias);
            }

            IAppKitValueRangeValidator valueRangeValidator =
                this.Controller.GetValueValidator<IHiliteRecoveryCorrection>(c => c.ExposureBias) as IAppKitValueRangeValidator;

            // If the validator is not a range validator, Min and Max stay 0; with the -4 to 4
            // range declared on ExposureBias they become -4 and 4.
            if (valueRangeValidator != null)
            {
                this.MinExposureBias = (float)valueRangeValidator.MinValue;
                this.MaxExposureBias = (float)valueRangeValidator.MaxValue;
            }

            // Raised unconditionally because these auto-properties notify nothing themselves.
            this.RaisePropertyChanged(() => this.DefaultExposureBias);
            this.RaisePropertyChanged(() => this.MinExposureBias);
            this.RaisePropertyChanged(() => this.MaxExposureBias);
        }

        /// <summary>
        /// Update Global Auto flag
        /// </summary>
        private void UpdateGlobalAuto()
        {
            // A locked mode is never auto; otherwise any mode but None counts as auto, so Strong
            // gives true and None gives false.
            this.IsGlobalAuto = !this.CanChangeHiliteRecoveryMode ? false : (this.Controller.GetValueOrDefault<IHiliteRecoveryCorrection, HiliteRecoveryMode>(c => c.Mode) != HiliteRecoveryMode.None);

            // Which value ExposureBias shows depends on IsGlobalAuto, so its binding is refreshed.
            this.RaisePropertyChanged(() => this.ExposureBias);
        }       

        /// <summary>
        /// Update Raw or RGB mode
        /// </summary>
        /// <param name="newController">New controller</param>
        private void UpdateRawOrRgbMode(ICorrectionSettingsController newController)
        {
            // Preset edition always allows the mode; otherwise the source state flags must include
            // the SourceItemRaw bit.
            this.CanChangeHiliteRecoveryMode = this.IsPresetEdition || (this.Controller.SourceItemState & SourceItemState.SourceItemRaw) == SourceItemState.SourceItemRaw;
            if (!this.CanChangeHiliteRecoveryMode)
            {
                this.Mode = HiliteRecoveryMode.None;
            }
        }        
    }
}
