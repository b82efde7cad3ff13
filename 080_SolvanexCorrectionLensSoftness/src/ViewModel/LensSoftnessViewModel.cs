/*
 * Exposes the correction's settings to the palette through a settings controller. It also decides
 * whether the correction shows as active and whether a scale restriction hint applies.
 * ControllerInitialized must run before the properties are read, because they all go through
 * Controller. It loads ranges and defaults, then subscribes to source-state and scale changes and
 * computes visibility and restriction; Cleanup removes both handlers. Value changes reported by
 * the controller for Active or ActiveAuto recompute the restriction.
 */
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using System;
using System.Linq.Expressions;
using Solvanex.Correction.Common.Properties;

namespace Solvanex.Correction.LensSoftness.ViewModel
{
    internal class LensSoftnessViewModel : CorrectionPaletteViewModelBase<ILensSoftnessCorrection>, IScaleRestrictionProvider
    {
        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        public LensSoftnessViewModel(IScaleRestrictionNotifier scaleRestrictionNotifier)

        {
            if (scaleRestrictionNotifier == null)
            {
                throw new ArgumentNullException("scaleRestrictionNotifier");
            }

            this.scaleRestrictionNotifier = scaleRestrictionNotifier;
        }

        /// <summary>
        /// Outside preset editing, auto mode reports Caf availability instead of the stored flag.
        /// Otherwise the stored flag counts only while the palette is visible. Example: ActiveAuto
        /// true on a source without Caf gives false, even if Active is stored as true.
        /// </summary>
        public override bool Active
        {
            get
            {
                if (!IsPresetEdition && Controller.GetValueOrDefault<ILensSoftnessCorrection, bool>(c => c.ActiveAuto))
                {
                    return HasCaf;
                }

                return IsVisible && Controller.GetValueOrDefault<ILensSoftnessCorrection, bool>(c => c.Active);
            }

            set
            {
                // Both writes share one transaction, so leaving auto mode and storing the manual
                // choice happen together. Any user toggle therefore switches auto mode off.
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<ILensSoftnessCorrection>(c => c.ActiveAuto, false);
                    Controller.SetValue<ILensSoftnessCorrection>(c => c.Active, value);
                }
            }
        }

        /// <summary>
        /// Recomputed by UpdateRestriction, which raises a change notification each time.
        /// </summary>
        public bool HasRestriction { get; private set; }

        public string ScaleRestrictionHint
        {
            get { return Resources.ScaleRestrictionToolTip; }
        }

        /// <summary>
        /// These bounds and defaults stay 0 until InitMinMaxDefault fills them during
        /// ControllerInitialized.
        /// </summary>
        public float DefaultIntensity { get; private set; }

        public float DefaultDetails { get; private set; }

        public float DefaultSmoothTransitions { get; private set; }

        public float MinIntensity { get; private set; }

        public float MinDetails { get; private set; }

        public float MaxIntensity { get; private set; }

        public float MaxDetails { get; private set; }

        public float MinSmoothTransitions { get; private set; }

        public float MaxSmoothTransitions { get; private set; }

        public float Intensity
        {
            get { return Controller.GetValueOrDefault<ILensSoftnessCorrection, float>(c => c.Intensity); }
            set { Controller.SetValue<ILensSoftnessCorrection>(c => c.Intensity, value); }
        }

        public float Details
        {
            get { return Controller.GetValueOrDefault<ILensSoftnessCorrection, float>(c => c.Details); }
            set { Controller.SetValue<ILensSoftnessCorrection>(c => c.Details, value); }
        }

        public float SmoothTransitions
        {
            get { return Controller.GetValueOrDefault<ILensSoftnessCorrection, float>(c => c.SmoothTransitions); }
            set { Controller.SetValue<ILensSoftnessCorrection>(c => c.SmoothTransitions, value); }
        }

        /// <summary>
        /// Set only during initialization: true for Caf sources or while editing presets. It does
        /// not follow later source-state changes.
        /// </summary>
        public bool IsBokehVisible { get; private set; }

        private bool HasCaf
        {
            get { return Controller.SourceItemState.HasFlag(SourceItemState.HasCaf); }
        }

        /// <summary>
        /// Base runs first so Controller is available. Visibility is set before the restriction is
        /// computed, because UpdateRestriction reads Active, which depends on IsVisible.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            InitMinMaxDefault();

            Controller.SourceItemStateChanged += CafStatusChanged;

            UpdateActivationAccordingToCafAvailability();

            // This is the same Caf test as HasCaf, but made directly against the new controller.
            bool isCafSource = ((newController.SourceItemState & SourceItemState.HasCaf) == SourceItemState.HasCaf);

            IsBokehVisible = isCafSource || IsPresetEdition;

            // After subscribing, the restriction is computed once at once, so the hint matches the
            // current scale without waiting for a change.
            scaleRestrictionNotifier.ScaleChanged += UpdateRestriction;
            UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Both handlers are detached so neither the controller nor the shared notifier keeps
            // calling into this view model after cleanup.
            Controller.SourceItemStateChanged -= CafStatusChanged;

            scaleRestrictionNotifier.ScaleChanged -= UpdateRestriction;
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            // Changes to other corrections get only the base handling.
            if (correctionType != typeof(ILensSoftnessCorrection))
            {
                return;
            }

            if (propertyName == "Active")
            {
                UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
                return;
            }

            if (propertyName == "ActiveAuto")
            {
                UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
                // ActiveAuto changes what the Active getter returns, so bindings on Active are
                // refreshed as well.
                RaisePropertyChanged(() => Active);
            }
        }

        /// <summary>
        /// Example: scale 2 with Active true and no vignetting flag gives true. Scale 0 gives false
        /// whatever Active is.
        /// </summary>
        private void UpdateRestriction(uint scale)
        {
            // Images flagged with LandeZa_Vignetting never show the restriction; otherwise it
            // shows only at a nonzero scale while the correction is active.
            if (Controller.SourceItemState.HasFlag(SourceItemState.LandeZa_Vignetting))
            {
                HasRestriction = false;
            }
            else
            {
                HasRestriction = scale > 0 && Active;
            }

            RaisePropertyChanged(() => HasRestriction);
        }

        /// <summary>
        /// A source-state change can alter Caf availability, and with it IsVisible and Active. The
        /// restriction is therefore recomputed after visibility.
        /// </summary>
        private void CafStatusChanged()
        {
            UpdateActivationAccordingToCafAvailability();
            UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
        }

        private void InitMinMaxDefault()
        {
            InitMinMaxDefaultValue<float>(c => c.Intensity, () => MinIntensity, () => MaxIntensity, () => DefaultIntensity);
            InitMinMaxDefaultValue<float>(c => c.Details, () => MinDetails, () => MaxDetails, () => DefaultDetails);
            InitMinMaxDefaultValue<float>(c => c.SmoothTransitions, () => MinSmoothTransitions, () => MaxSmoothTransitions, () => DefaultSmoothTransitions);
        }

        /// <summary>
        /// While editing presets the palette is always visible; otherwise it is visible only for
        /// Caf sources. Active is raised because its getter depends on IsVisible and HasCaf.
        /// </summary>
        private void UpdateActivationAccordingToCafAvailability()
        {
            if (IsPresetEdition)
            {
                IsVisible = true;
            }
            else
            {
                IsVisible = HasCaf;
            }

            RaisePropertyChanged(() => Active);
        }
    }
}
