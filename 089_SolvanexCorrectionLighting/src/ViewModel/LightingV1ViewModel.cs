/*
 * Exposes the legacy lighting correction's settings to a data-bound palette, reading and writing
 * them through the inherited Controller for ILightingCorrection. Each of the eight numeric
 * settings has a range and default, loaded once when a controller is attached, plus a value
 * property and an Auto flag. While a setting is on auto, the value getter shows a cached engine
 * feedback value instead of the stored setting; for shadow preservation it shows the default.
 * Editing a value turns its Auto flag off, and turning Auto off writes the shown value into the
 * stored setting, so the number on screen does not jump. ControllerInitialized subscribes to
 * feedback and seeds the caches, and Cleanup unsubscribes.
 */
namespace Solvanex.Correction.Lighting.ViewModel {
    using Solvanex.Correction.Common.ViewModel;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    class LightingV1ViewModel : CorrectionPaletteViewModelBase<ILightingCorrection> {
        /// <summary>
        /// Caches of the latest auto-computed values from the engine. FeedbackValuesChanged
        /// refreshes them, and the value getters return them while the matching Auto flag is set.
        /// InitDefaultFeedbackValues seeds them with the defaults, so auto mode shows a sensible
        /// number before the first feedback arrives.
        /// </summary>
        float feedbackRadius;
        float feedbackIntensity;
        float feedbackWhitePoint;
        float feedbackBlackPoint;
        float feedbackGamma;
        float feedbackLocalContrast;
        float feedbackGlobalContrast;

        #region Base properties
        /// <summary>
        /// This view model does not support the base Active property, so reading or writing it
        /// throws NotSupportedException. The correction's own Active setting is still read directly
        /// in FeedbackValuesChanged.
        /// </summary>
        public override bool Active {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        #endregion

        #region Visibility, Auto and AutoCorrectionMode
        /// <summary>
        /// The palette applies only to the legacy lighting mode, so it is shown only while the
        /// correction's LightingMode is Legacy.
        /// </summary>
        public bool IsVisible {
            get { return Controller.GetValueOrDefault<ILightingCorrection, LightingMode>(c => c.LightingMode) == LightingMode.Legacy; }
        }
        /// <summary>
        /// True only when the correction is in Legacy mode and all seven Auto flags are set,
        /// including shadow preservation. Clearing any one flag makes it false.
        /// </summary>
        public bool IsAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, LightingMode>(c => c.LightingMode) == LightingMode.Legacy &&
                         IntensityAuto &&
                         RadiusAuto &&
                         BlackAndWhitePointAuto &&
                         GammaAuto &&
                         LocalContrastAuto &&
                         GlobalContrastAuto &&
                         ShadowPreservationAuto; }
        }
        /// <summary>
        /// Passes straight through to the correction's LightingV1Mode setting, with no local
        /// caching. ControllerValueChanged raises the change notification when the setting changes
        /// from elsewhere.
        /// </summary>
        public LightingV1Mode AutoCorrectionMode {
            get { return Controller.GetValueOrDefault<ILightingCorrection, LightingV1Mode>(c => c.LightingV1Mode); }
            set { Controller.SetValue<ILightingCorrection>(c => c.LightingV1Mode, value, useCoreEngine: true, executeOnEngineThread: true); }
        }
        #endregion

        #region Intensity properties
        /// <summary>
        /// Range and default for Intensity, filled by InitMinMaxDefaults when the controller is
        /// attached and zero before that. The other Min/Max/Default groups below follow the same
        /// pattern.
        /// </summary>
        public float MinIntensity {
            get; private set;
        }
        public float MaxIntensity {
            get; private set;
        }
        public float DefaultIntensity {
            get; private set;
        }
        /// <summary>
        /// While IntensityAuto is set, the getter returns the engine feedback rather than the
        /// stored setting. The setter compares against this shown value, so writing the number
        /// already displayed keeps auto mode on.
        /// </summary>
        public float Intensity {
            get { return IntensityAuto ? feedbackIntensity : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.Intensity); }
            set {
                if (MathHelper.IsEqualTo(value, Intensity)) return;
                // The transaction groups the two writes so the flag change and the new value go to
                // the controller together. Auto is cleared first so the engine stops overriding
                // the value that follows.
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.IntensityAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.Intensity, value, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        public bool IntensityAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.IntensityAuto); }
            // Turning auto off copies the last feedback into the stored Intensity, so the slider
            // keeps showing the same number. Turning it on only raises a change, because the
            // getter now reads the feedback cache instead.
            set {
                if (value == IntensityAuto) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.IntensityAuto, value, useCoreEngine: true, executeOnEngineThread: true);
                    if (!value)
                        Controller.SetValue<ILightingCorrection>(c => c.Intensity, feedbackIntensity, useCoreEngine: true, executeOnEngineThread: true);
                    else
                        RaisePropertyChanged(() => Intensity);
                }
            }
        }
        #endregion

        #region White Point properties
        public float MinWhitePoint {
            get; private set;
        }
        public float MaxWhitePoint {
            get; private set;
        }
        public float DefaultWhitePoint {
            get; private set;
        }
        /// <summary>
        /// The black and white points share one Auto flag, so they enter and leave auto mode
        /// together.
        /// </summary>
        public float WhitePoint {
            get { return BlackAndWhitePointAuto ? feedbackWhitePoint : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.WhitePoint); }
            set {
                // Keeps the white point at least one step above the black point, rounded up. For
                // example, with BlackPoint 10.3 and a request of 5, the lower bound is
                // ceil(10.3)+1 = 12, so 12 is used unless MaxWhitePoint is lower. MinWhitePoint
                // does not take part in this clamp.
                float newWhitePoint = MathHelper.Clamp(value, (float)Math.Ceiling(BlackPoint) + 1, MaxWhitePoint);
                if (MathHelper.IsEqualTo(newWhitePoint, WhitePoint)) return;
                using (Controller.OpenTransaction()) {
                    // BlackPoint is read before the shared Auto flag is cleared, so while in auto
                    // it yields the feedback black point. Writing it here freezes the displayed
                    // black point in the stored setting. Otherwise, leaving auto would show
                    // whatever black point was stored earlier.
                    Controller.SetValue<ILightingCorrection>(c => c.BlackPoint, BlackPoint, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.BlackAndWhitePointAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.WhitePoint, newWhitePoint, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        #endregion

        #region Black Point properties
        public float MinBlackPoint {
            get; private set;
        }
        public float MaxBlackPoint {
            get; private set;
        }
        public float DefaultBlackPoint {
            get; private set;
        }
        public float BlackPoint {
            get { return BlackAndWhitePointAuto ? feedbackBlackPoint : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.BlackPoint); }
            set {
                // Keeps the black point below the white point, rounded to nearest, minus one. For
                // example, with WhitePoint 200.6 and a request of 250, the upper bound is
                // round(200.6)-1 = 200, so 200 is used. MaxBlackPoint does not take part in this
                // clamp.
                var newBlackPoint = MathHelper.Clamp(value, MinBlackPoint, (float)Math.Round(WhitePoint) - 1);
                if (MathHelper.IsEqualTo(newBlackPoint, BlackPoint)) return;
                using (Controller.OpenTransaction()) {
                    // This mirrors the WhitePoint setter. It stores the currently shown white
                    // point before leaving the shared auto mode, so only the black point visibly
                    // changes.
                    Controller.SetValue<ILightingCorrection>(c => c.WhitePoint, WhitePoint, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.BlackAndWhitePointAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.BlackPoint, newBlackPoint, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        public bool BlackAndWhitePointAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.BlackAndWhitePointAuto); }
            // Leaving auto copies both cached feedback points into the stored settings. Entering
            // auto raises both value changes, since both getters switch to the feedback caches.
            set {
                if (value == BlackAndWhitePointAuto) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.BlackAndWhitePointAuto, value, useCoreEngine: true, executeOnEngineThread: true);
                    if (!value) {
                        Controller.SetValue<ILightingCorrection>(c => c.WhitePoint, feedbackWhitePoint, useCoreEngine: true, executeOnEngineThread: true);
                        Controller.SetValue<ILightingCorrection>(c => c.BlackPoint, feedbackBlackPoint, useCoreEngine: true, executeOnEngineThread: true);
                    } else {
                        RaisePropertyChanged(() => WhitePoint);
                        RaisePropertyChanged(() => BlackPoint);
                    }
                }
            }
        }
        #endregion
        
        #region Gamma properties
        public float MinGamma {
            get; private set;
        }
        public float MaxGamma {
            get; private set;
        }
        public float DefaultGamma {
            get; private set;
        }
        /// <summary>
        /// Same pattern as Intensity: it shows feedback while auto is on, and an edit clears
        /// GammaAuto in the same transaction before writing the value.
        /// </summary>
        public float Gamma {
            get { return GammaAuto ? feedbackGamma : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.Gamma); }
            set {
                if (MathHelper.IsEqualTo(value, Gamma)) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.GammaAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.Gamma, value, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        public bool GammaAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.GammaAuto); }
            // Turning auto off stores the last feedback gamma, so the display is unchanged.
            // Turning it on refreshes the bound Gamma, which now reads the cache.
            set {
                if (value == GammaAuto) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.GammaAuto, value, useCoreEngine: true, executeOnEngineThread: true);
                    if (!value)
                        Controller.SetValue<ILightingCorrection>(c => c.Gamma, feedbackGamma, useCoreEngine: true, executeOnEngineThread: true);
                    else
                        RaisePropertyChanged(() => Gamma);
                }
            }
        }        
        #endregion

        #region Radius properties
        public float MinRadius {
            get; private set;
        }
        public float MaxRadius {
            get; private set;
        }
        public float DefaultRadius {
            get; private set;
        }
        /// <summary>
        /// Same pattern as Intensity: it shows feedbackRadius while auto is on, and an edit clears
        /// RadiusAuto first, inside one transaction.
        /// </summary>
        public float Radius {
            get { return RadiusAuto ? feedbackRadius : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.Radius); }
            set {
                if (MathHelper.IsEqualTo(value, Radius)) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.RadiusAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.Radius, value, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        public bool RadiusAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.RadiusAuto); }
            // Turning auto off stores feedbackRadius as the stored radius. Turning it on re-raises
            // Radius so bindings pick up the feedback value.
            set {
                if (value == RadiusAuto) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.RadiusAuto, value, useCoreEngine: true, executeOnEngineThread: true);
                    if (!value)
                        Controller.SetValue<ILightingCorrection>(c => c.Radius, feedbackRadius, useCoreEngine: true, executeOnEngineThread: true);
                    else
                        RaisePropertyChanged(() => Radius);
                }
            }
        }        
        #endregion

        #region Local Contrast properties
        public float MinLocalContrast {
            get; private set;
        }
        public float MaxLocalContrast {
            get; private set;
        }
        public float DefaultLocalContrast {
            get; private set;
        }
        /// <summary>
        /// Same pattern as Intensity, using the LocalContrastAuto flag and the
        /// feedbackLocalContrast cache.
        /// </summary>
        public float LocalContrast {
            get { return LocalContrastAuto ? feedbackLocalContrast : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.LocalContrast); }
            set {
                if (MathHelper.IsEqualTo(value, LocalContrast)) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.LocalContrastAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.LocalContrast, value, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        public bool LocalContrastAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.LocalContrastAuto); }
            // Turning auto off stores the last feedback local contrast. Turning it on notifies
            // that LocalContrast now comes from the cache.
            set {
                if (value == LocalContrastAuto) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.LocalContrastAuto, value, useCoreEngine: true, executeOnEngineThread: true);
                    if (!value)
                        Controller.SetValue<ILightingCorrection>(c => c.LocalContrast, feedbackLocalContrast, useCoreEngine: true, executeOnEngineThread: true);
                    else
                        RaisePropertyChanged(() => LocalContrast);
                }
            }
        }        
        #endregion

        #region Global Contrast properties
        public float MinGlobalContrast {
            get; private set;
        }
        public float MaxGlobalContrast {
            get; private set;
        }
        public float DefaultGlobalContrast {
            get; private set;
        }
        /// <summary>
        /// Same pattern as Intensity, using the GlobalContrastAuto flag and the
        /// feedbackGlobalContrast cache.
        /// </summary>
        public float GlobalContrast {
            get { return GlobalContrastAuto ? feedbackGlobalContrast : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.GlobalContrast); }
            set {
                if (MathHelper.IsEqualTo(value, GlobalContrast)) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.GlobalContrastAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.GlobalContrast, value, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        public bool GlobalContrastAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.GlobalContrastAuto); }
            // Turning auto off stores the last feedback global contrast. Turning it on notifies
            // that GlobalContrast now comes from the cache.
            set {
                if (value == GlobalContrastAuto) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.GlobalContrastAuto, value, useCoreEngine: true, executeOnEngineThread: true);
                    if (!value)
                        Controller.SetValue<ILightingCorrection>(c => c.GlobalContrast, feedbackGlobalContrast, useCoreEngine: true, executeOnEngineThread: true);
                    else
                        RaisePropertyChanged(() => GlobalContrast);
                }
            }
        }
        #endregion

        #region Shadow Preservation properties
        public float MinShadowPreservation {
            get; private set;
        }
        public float MaxShadowPreservation {
            get; private set;
        }
        public float DefaultShadowPreservation {
            get; private set;
        }
        /// <summary>
        /// Unlike the other settings, shadow preservation has no feedback cache, and
        /// FeedbackValuesChanged does not read one. While auto is on, the getter shows
        /// DefaultShadowPreservation.
        /// </summary>
        public float ShadowPreservation {
            get { return ShadowPreservationAuto ? DefaultShadowPreservation : Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.ShadowPreservation); }
            set {
                if (MathHelper.IsEqualTo(value, ShadowPreservation)) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.ShadowPreservationAuto, false, useCoreEngine: true, executeOnEngineThread: true);
                    Controller.SetValue<ILightingCorrection>(c => c.ShadowPreservation, value, useCoreEngine: true, executeOnEngineThread: true);
                }
            }
        }
        public bool ShadowPreservationAuto {
            get { return Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.ShadowPreservationAuto); }
            // Turning auto off writes DefaultShadowPreservation as the stored value, matching what
            // auto mode displayed. So the visible number stays the same here too.
            set {
                if (value == ShadowPreservationAuto) return;
                using (Controller.OpenTransaction()) {
                    Controller.SetValue<ILightingCorrection>(c => c.ShadowPreservationAuto, value, useCoreEngine: true, executeOnEngineThread: true);
                    if (!value)
                        Controller.SetValue<ILightingCorrection>(c => c.ShadowPreservation, DefaultShadowPreservation, useCoreEngine: true, executeOnEngineThread: true);
                    else
                        RaisePropertyChanged(() => ShadowPreservation);
                }
            }
        }
        #endregion
        

        /// <summary>
        /// Detaches the feedback handler after the base cleanup. The controller's event would
        /// otherwise keep a reference to this view model and keep calling FeedbackValuesChanged.
        /// </summary>
        public override void Cleanup() {
            base.Cleanup();
            Controller.FeedbackValuesChanged -= FeedbackValuesChanged;
        }
        /// <summary>
        /// The order matters. The handler is attached after the base call, then ranges are loaded,
        /// then the feedback caches are seeded from those defaults. InitDefaultFeedbackValues reads
        /// the Default properties, so it must run after InitMinMaxDefaults.
        /// </summary>
        public override void ControllerInitialized(LandeZa.OpticsPro.Interfaces.ICorrectionSettingsController newController) {
            base.ControllerInitialized(newController);
            Controller.FeedbackValuesChanged += FeedbackValuesChanged;
            InitMinMaxDefaults();
            InitDefaultFeedbackValues();
        }
        /// <summary>
        /// Turns setting changes from the controller into view-model change notifications. Only
        /// changes to ILightingCorrection are handled.
        /// </summary>
        protected override void ControllerValueChanged(Type correctionType, string propertyName) {
            base.ControllerValueChanged(correctionType, propertyName);
            if (typeof(ILightingCorrection) == correctionType) {
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.LightingMode)) RaisePropertyChanged(() => IsVisible);
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.LightingV1Mode)) RaisePropertyChanged(() => AutoCorrectionMode);
                // An Auto flag change notifies the matching value property rather than the flag
                // itself, because the flag decides whether the value getter reads the feedback
                // cache or the stored setting.
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.IntensityAuto)) RaisePropertyChanged(() => Intensity);
                // The shared flag switches the source of both points, so both are re-raised.
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.BlackAndWhitePointAuto)) {
                    RaisePropertyChanged(() => WhitePoint);
                    RaisePropertyChanged(() => BlackPoint);
                }
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.GammaAuto)) RaisePropertyChanged(() => Gamma);
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.RadiusAuto)) RaisePropertyChanged(() => Radius);
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.LocalContrastAuto)) RaisePropertyChanged(() => LocalContrast);
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.GlobalContrastAuto)) RaisePropertyChanged(() => GlobalContrast);
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ILightingCorrection>(c => c.ShadowPreservationAuto)) RaisePropertyChanged(() => ShadowPreservation);
            }
        }
        /// <summary>
        /// Called by the controller when the engine reports new auto-computed outputs. Nothing is
        /// updated while the correction is inactive.
        /// </summary>
        void FeedbackValuesChanged(Dictionary<Type, List<string>> parameters, LandeZa.OpticsPro.Interfaces.Preview.UpdateSource source) {
            if (!Controller.GetValueOrDefault<ILightingCorrection, bool>(c => c.Active))
                return;

            // Each block below runs only when its Auto flag is set and the controller has an
            // output for it. The value is then unboxed to float, cached, and raised so bindings
            // refresh. The unboxing throws InvalidCastException if the boxed value is not a float.
            object feedbackValue;
            if (IntensityAuto && Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.IntensityAutoOutput, out feedbackValue)) {
                feedbackIntensity = (float)feedbackValue;
                RaisePropertyChanged(() => Intensity);
            }

            // The white and black points are fetched separately under the shared flag, so one can
            // update even if the other output is absent.
            if (BlackAndWhitePointAuto && Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.WhitePointAutoOutput, out feedbackValue)) {
                feedbackWhitePoint = (float)feedbackValue;
                RaisePropertyChanged(() => WhitePoint);
            }

            if (BlackAndWhitePointAuto && Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.BlackPointAutoOutput, out feedbackValue)) {
                feedbackBlackPoint = (float)feedbackValue;
                RaisePropertyChanged(() => BlackPoint);
            }

            if (GammaAuto && Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.GammaAutoOutput, out feedbackValue)) {
                feedbackGamma = (float)feedbackValue;
                RaisePropertyChanged(() => Gamma);
            }

            if (RadiusAuto && Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.RadiusAutoOutput, out feedbackValue)) {
                feedbackRadius = (float)feedbackValue;
                RaisePropertyChanged(() => Radius);
            }

            if (LocalContrastAuto && Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.LocalContrastAutoOutput, out feedbackValue)) {
                feedbackLocalContrast = (float)feedbackValue;
                RaisePropertyChanged(() => LocalContrast);
            }

            if (GlobalContrastAuto && Controller.TryGetFeedbackValue<ILightingCorrection>(c => c.GlobalContrastAutoOutput, out feedbackValue)) {
                feedbackGlobalContrast = (float)feedbackValue;
                RaisePropertyChanged(() => GlobalContrast);
            }
        }
        /// <summary>
        /// Fills each Min/Max/Default trio from the correction's metadata for that setting. It
        /// passes the setting's expression and the three target properties to the base helper
        /// InitMinMaxDefaultValue. ShadowPreservation is included because its default stands in for
        /// a feedback value.
        /// </summary>
        void InitMinMaxDefaults() {
            // Intensity
            InitMinMaxDefaultValue<float>(c => c.Intensity,
                                          () => MinIntensity,
                                          () => MaxIntensity,
                                          () => DefaultIntensity);
            // BlackPoint
            InitMinMaxDefaultValue<float>(c => c.BlackPoint,
                                          () => MinBlackPoint,
                                          () => MaxBlackPoint,
                                          () => DefaultBlackPoint);
            // WhitePoint
            InitMinMaxDefaultValue<float>(c => c.WhitePoint,
                                          () => MinWhitePoint,
                                          () => MaxWhitePoint,
                                          () => DefaultWhitePoint);
            // Gamma
            InitMinMaxDefaultValue<float>(c => c.Gamma,
                                          () => MinGamma,
                                          () => MaxGamma,
                                          () => DefaultGamma);
            // Radius
            InitMinMaxDefaultValue<float>(c => c.Radius,
                                          () => MinRadius,
                                          () => MaxRadius,
                                          () => DefaultRadius);
            // ShadowPreservation
            InitMinMaxDefaultValue<float>(c => c.ShadowPreservation,
                                          () => MinShadowPreservation,
                                          () => MaxShadowPreservation,
                                          () => DefaultShadowPreservation);
            // GlobalContrast
            InitMinMaxDefaultValue<float>(c => c.GlobalContrast,
                                          () => MinGlobalContrast,
                                          () => MaxGlobalContrast,
                                          () => DefaultGlobalContrast);
            // LocalContrast
            InitMinMaxDefaultValue<float>(c => c.LocalContrast,
                                          () => MinLocalContrast,
                                          () => MaxLocalContrast,
                                          () => DefaultLocalContrast);
        }
        /// <summary>
        /// Seeds the seven feedback caches with the defaults loaded just before. Shadow
        /// preservation has no cache, since its getter uses DefaultShadowPreservation directly.
        /// </summary>
        void InitDefaultFeedbackValues() {
            feedbackIntensity = DefaultIntensity;
            feedbackBlackPoint = DefaultBlackPoint;
            feedbackWhitePoint = DefaultWhitePoint;
            feedbackGamma = DefaultGamma;
            feedbackRadius = DefaultRadius;
            feedbackGlobalContrast = DefaultGlobalContrast;
            feedbackLocalContrast = DefaultLocalContrast;
        }
    }
}
