/*
 * Exposes the lighting correction's IntensityV2 value to one slider. Reads and writes go through
 * the controller, the bounds are filled once a controller arrives, and IsVisible follows
 * LightingMode, re-announced when the controller reports that property changed.
 */
namespace Solvanex.Correction.Lighting.ViewModel {
    using Solvanex.Correction.Common.ViewModel;
    using PelveNex.Helpers;
    using System;

    /// <summary>
    /// The manual lighting of the previous version (LightingMode.ManualV2): one intensity slider.
    /// Written for the palette's MetaSliderV2, in the manner of LightingV1ViewModel.
    /// </summary>
    class LightingV2ViewModel : CorrectionPaletteViewModelBase<ILightingCorrection> {
        #region Base properties
        /// <summary>
        /// Both accessors throw NotSupportedException, so the on state is never read or written
        /// through Active.
        /// </summary>
        public override bool Active {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        #endregion

        public bool IsVisible {
            get { return Controller.GetValueOrDefault<ILightingCorrection, LightingMode>(c => c.LightingMode) == LightingMode.ManualV2; }
        }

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
            get { return Controller.GetValueOrDefault<ILightingCorrection, float>(c => c.IntensityV2); }
            set {
                // The write is skipped when MathHelper.IsEqualTo finds the new value equal to the
                // current one, so re-sending the same value reaches no controller.
                if (MathHelper.IsEqualTo(value, Intensity)) return;
                Controller.SetValue<ILightingCorrection>(c => c.IntensityV2, value);
            }
        }
        #endregion

        public override void ControllerInitialized(LandeZa.OpticsPro.Interfaces.ICorrectionSettingsController newController) {
            base.ControllerInitialized(newController);
            // The three bounds are read from IntensityV2 after the base call; until then they stay
            // 0.
            InitMinMaxDefaultValue<float>(c => c.IntensityV2,
                                          () => MinIntensity,
                                          () => MaxIntensity,
                                          () => DefaultIntensity);
        }
        protected override void ControllerValueChanged(Type correctionType, string propertyName) {
            base.ControllerValueChanged(correctionType, propertyName);
            // Only a LightingMode change of this correction re-announces IsVisible.
            if (typeof(ILightingCorrection) == correctionType && propertyName == nameof(ILightingCorrection.LightingMode))
                RaisePropertyChanged(() => IsVisible);
        }
    }
}
