namespace Solvanex.Correction.Lighting.ViewModel {
    using Solvanex.Correction.Common.ViewModel;
    using PelveNex.Helpers;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Smart Lighting (the V3 modes): the Slight, Medium and Strong modes set the intensity
    /// themselves (the slider shows the engine's intensity), the Custom mode keeps the user's one.
    /// Written for the palette's MetaSliderV3 and its calls (IsAuto, UpdateLightingMode), in the
    /// manner of LightingV1ViewModel.
    /// </summary>
    class LightingV3ViewModel : CorrectionPaletteViewModelBase<ILightingCorrection> {
        float feedbackIntensity;

        #region Base properties
        public override bool Active {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        #endregion

        #region Visibility and Auto
        public bool IsVisible {
            get { return IsV3Mode(Controller.GetValueOrDefault<ILightingCorrection, LightingMode>(c => c.LightingMode)); }
        }
        public bool IsAuto {
            get { return IsAutoMode(Controller.GetValueOrDefault<ILightingCorrection, LightingMode>(c => c.LightingMode)); }
        }
        #endregion

        #region Intensity properties
        public float MinIntensity {
            get; private set;
        }
        public float MaxIntensity {
            get; private set;
        }
        public float DefaultIntensity {
            get; private set;
        }
        public float Intensity {
            // In an automatic mode the displayed value is the last engine output.
            get { return IsAuto ? feedbackIntensity : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.IntensityV3); }
            set {
                if (MathHelper.IsEqualTo(value, Intensity)) return;
                // Moving the slider of an automatic mode switches to the Custom mode, in the same
                // transaction as the new value.
                using (Controller.OpenTransaction()) {
                    if (IsAuto)
                        Controller.SetValue<ILightingCorrection>(c => c.LightingMode, LightingMode.ManualV3);
                    Controller.SetValue<ILightingCorrection>(c => c.IntensityV3, value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Called by the palette inside its mode change transaction: leaving an automatic mode for
        /// the Custom one starts from the intensity the automatic mode gave.
        /// </summary>
        public void UpdateLightingMode(LightingMode oldMode, LightingMode newMode) {
            if (newMode == LightingMode.ManualV3 && IsAutoMode(oldMode))
                Controller.SetValue<ILightingCorrection>(c => c.IntensityV3, feedbackIntensity);
            RaisePropertyChanged(() => IsVisible);
            RaisePropertyChanged(() => IsAuto);
            RaisePropertyChanged(() => Intensity);
        }

        public override void Cleanup() {
            base.Cleanup();
            Controller.FeedbackValuesChanged -= FeedbackValuesChanged;
        }
        public override void ControllerInitialized(LandeZa.OpticsPro.Interfaces.ICorrectionSettingsController newController) {
            base.ControllerInitialized(newController);
            Controller.FeedbackValuesChanged += FeedbackValuesChanged;
            InitMinMaxDefaultValue<float>(c => c.IntensityV3,
                                          () => MinIntensity,
                                          () => MaxIntensity,
                                          () => DefaultIntensity);
            feedbackIntensity = DefaultIntensity;
        }
        protected override void ControllerValueChanged(Type correctionType, string propertyName) {
            base.ControllerValueChanged(correctionType, propertyName);
            if (typeof(ILightingCorrection) == correctionType && propertyName == nameof(ILightingCorrection.LightingMode)) {
                RaisePropertyChanged(() => IsVisible);
                RaisePropertyChanged(() => IsAuto);
                RaisePropertyChanged(() => Intensity);
            }
        }
        void FeedbackValuesChanged(Dictionary<Type, List<string>> parameters, LandeZa.OpticsPro.Interfaces.Preview.UpdateSource source) {
            // Engine output is read only while the correction is on and the mode is automatic.
            if (!Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.Active) || !IsAuto)
                return;

            object feedbackValue;
            if (Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.IntensityV3Feedback, out feedbackValue)) {
                feedbackIntensity = (float)feedbackValue;
                RaisePropertyChanged(() => Intensity);
            }
        }
        static bool IsV3Mode(LightingMode mode) {
            return mode == LightingMode.ManualV3 || IsAutoMode(mode);
        }
        static bool IsAutoMode(LightingMode mode) {
            return mode == LightingMode.SlightV3 || mode == LightingMode.MediumV3 || mode == LightingMode.StrongV3;
        }
    }
}
