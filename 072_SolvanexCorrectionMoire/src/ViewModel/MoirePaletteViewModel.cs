/*
 * Binds the moire palette to the correction settings controller. The intensity switches between a
 * manual value stored in the settings and an automatic value fed back from processing. In
 * automatic mode the shown intensity is a cached feedback value that FeedbackValuesChanged
 * refreshes, and leaving automatic mode writes that cached value as the manual one.
 * ControllerInitialized computes visibility, limits and defaults and subscribes to the feedback
 * and scale events, and Cleanup removes those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Moire.Feature;
using GalaSoft.MvvmLight;

namespace Solvanex.Correction.Moire.ViewModel
{
    public class MoirePaletteViewModel : CorrectionPaletteRestrictedViewModelBase<IMoireCorrection>, IScaleRestrictionProvider
    {
        /// <summary>
        /// Tolerance for the intensity setter's equality test: setting 50.00005 while 50 is shown
        /// differs by 0.00005, which is below 0.0001, so nothing is written.
        /// </summary>
        private const float Epsilon = 0.0001f;

        private readonly IMoireFeature feature;

        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        // Used only when RemoveMoireAuto is true
        private float feedbackIntensity;

        public MoirePaletteViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper, IMoireFeature feature, IScaleRestrictionNotifier scaleRestrictionNotifier)
            : base(activationService, dispatcherHelper)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (scaleRestrictionNotifier == null)
            {
                throw new ArgumentNullException(nameof(scaleRestrictionNotifier));
            }

            this.feature = feature;
            this.scaleRestrictionNotifier = scaleRestrictionNotifier;
        }

        #region Data

        /// <summary>
        /// Gets or sets the Active state of the module.
        /// </summary>
        public override bool Active
        {
            get { return Controller.GetValueOrDefault<IMoireCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<IMoireCorrection>(c => c.Active, value); }
        }

        /// <summary>
        /// Scale restriction state.
        /// </summary>
        public bool HasRestriction { get; private set; }

        /// <summary>
        /// Scale restriction hint.
        /// </summary>
        public string ScaleRestrictionHint
        {
            get
            {
                return Solvanex.Correction.Common.Properties.Resources.ScaleRestrictionToolTip;
            }
        }

        public bool RemoveMoireAuto
        {
            get { return Controller.GetValueOrDefault<IMoireCorrection, bool>(c => c.RemoveMoireAuto); }

            set
            {
                // Without this guard, switching off an already manual mode would overwrite the
                // stored manual intensity with the cached feedback value.
                if (value == RemoveMoireAuto)
                {
                    return;
                }

                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IMoireCorrection>(c => c.RemoveMoireAuto, value);
                    // Turning auto off keeps the last automatic value as the manual intensity, so
                    // feedback 42 becomes MoireIntensity 42. Turning it on removes the stored
                    // manual value and notifies MoireIntensity, because the getter now returns the
                    // feedback value.
                    if (!value)
                    {
                        Controller.SetValue<IMoireCorrection>(c => c.MoireIntensity, feedbackIntensity);
                    }
                    else
                    {
                        Controller.RemoveValue<IMoireCorrection>(c => c.MoireIntensity);
                        RaisePropertyChanged(() => MoireIntensity);
                    }

                    UpdateGlobalAuto();
                }
            }
        }

        public float DefaultMoireIntensity { get; private set; }

        public float MinMoireIntensity { get; private set; }

        public float MaxMoireIntensity { get; private set; }

        public float MoireIntensity
        {
            get
            {
                // In automatic mode the stored setting is ignored and the cached value is shown:
                // the last feedback, or the default until feedback arrives.
                if (RemoveMoireAuto)
                {
                    return feedbackIntensity;
                }

                return Controller.GetValueOrDefault<IMoireCorrection, float>(c => c.MoireIntensity);
            }

            set
            {
                // Compares against the shown value, which is the feedback value in automatic mode.
                // With auto on and feedback 30, setting 30 changes nothing and auto stays on.
                if (MathHelper.IsEqualTo(value, MoireIntensity, Epsilon))
                {
                    return;
                }

                using (Controller.OpenTransaction())
                {
                    // Any manual edit leaves automatic mode, in the same transaction as the new
                    // intensity.
                    Controller.SetValue<IMoireCorrection>(c => c.RemoveMoireAuto, false);

                    Controller.SetValue<IMoireCorrection>(c => c.MoireIntensity, value);
                    UpdateGlobalAuto();
                }
            }
        }

        #endregion

        #region Management Methods

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            // The steps below read Controller and its source item state, so they follow the base
            // call.
            base.ControllerInitialized(newController);
            UpdateVisibility();
            // Sets the intensity limits and default, then seeds the cached feedback value with
            // that default.
            InitMinMaxDefaults();
            UpdateGlobalAuto();

            Controller.FeedbackValuesChanged += FeedbackValuesChanged;
            scaleRestrictionNotifier.ScaleChanged += UpdateRestriction;
            // Evaluates the restriction for the current scale right away instead of waiting for
            // the first ScaleChanged event.
            UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Detaches the two handlers attached in ControllerInitialized, so the controller and
            // notifier no longer call into this view model.
            Controller.FeedbackValuesChanged -= FeedbackValuesChanged;
            scaleRestrictionNotifier.ScaleChanged -= UpdateRestriction;
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (correctionType == typeof(IMoireCorrection))
            {
                // HasRestriction depends on Active, so it is recomputed when Active changes.
                if (propertyName == "Active")
                {
                    UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
                }
                else if (propertyName == ("RemoveMoireAuto"))
                {
                    // The intensity getter picks between the feedback value and the stored value
                    // based on this flag, so the shown intensity must be refreshed.
                    RaisePropertyChanged(() => MoireIntensity);
                }
                // Runs for every moire property change, keeping IsGlobalAuto equal to
                // RemoveMoireAuto even when the change came from outside this view model.
                UpdateGlobalAuto();
            }
        }

        /// <summary>
        /// The parameterless override only re-evaluates visibility; HasRestriction is computed by
        /// the overload that takes a scale.
        /// </summary>
        protected override void UpdateRestriction()
        {
            UpdateVisibility();
        }

        private void FeedbackValuesChanged(Dictionary<Type, List<string>> parameters, UpdateSource source)
        {
            // Ignores feedback that processing did not produce, and any feedback while the
            // correction is off or a preset is being edited.
            if (source != UpdateSource.Process || !Active || IsPresetEdition)
            {
                return;
            }

            if (RemoveMoireAuto)
            {
                object value;
                if (Controller.TryGetFeedbackValue<IMoireCorrection>(c => c.MoireIntensityOutput, out value))
                {
                    // The cast unboxes the feedback object and expects a boxed float.
                    feedbackIntensity = (float)value;
                    RaisePropertyChanged(() => MoireIntensity);
                }
            }
        }

        private void UpdateRestriction(uint scale)
        {
            // Items with local adjustment are never flagged as restricted, whatever the scale.
            if(Controller.SourceItemState.HasFlag(SourceItemState.LocalAdjustment))
            {
                HasRestriction = false;
            }
            else
            {
                // Example: scale 0 gives false; scale 2 on a supported source with the correction
                // active gives true.
                HasRestriction = (scale > 0) && Controller.SourceItemState.HasFlag(SourceItemState.IsSupportedSourceItem) && Active;
            }

            RaisePropertyChanged(() => HasRestriction);
        }

        private void UpdateVisibility()
        {
            // Example: during preset edition the palette shows without a raw source, but only if
            // the feature is activated. A supported raw item with the feature off stays hidden.
            IsVisible =
                (IsPresetEdition ||
                (Controller.SourceItemState.HasFlag(SourceItemState.SourceItemRaw)
                && Controller.SourceItemState.HasFlag(SourceItemState.IsSupportedSourceItem)))
                && feature.IsActivated;
        }

        private void UpdateGlobalAuto()
        {
            // Mirrors the automatic flag into the base class's global auto state.
            IsGlobalAuto = RemoveMoireAuto;
        }

        #endregion

        #region Defaults

        private void InitMinMaxDefaults()
        {
            // InitDefaultFeedbackValues reads DefaultMoireIntensity right after this call, so this
            // call must come first.
            InitMinMaxDefaultValue<float>(c => c.MoireIntensity, () => MinMoireIntensity, () => MaxMoireIntensity, () => DefaultMoireIntensity);

            InitDefaultFeedbackValues();
        }

        private void InitDefaultFeedbackValues()
        {
            feedbackIntensity = DefaultMoireIntensity;
        }

        #endregion
    }
}
