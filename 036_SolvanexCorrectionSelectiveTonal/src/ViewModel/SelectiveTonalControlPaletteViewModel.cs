/*
 * Drives the selective tonal palette. The palette view model owns Active and builds one V2 and one
 * V3 child view model, and CurrentSelectiveTonalControlViewModel picks between them from the
 * lighting correction's state. A change to the lighting mode or lighting Active raises a change
 * for that property, so the bound UI switches children. Both children expose the four tones of
 * ISelectiveTonalControlViewModel through the controller, but V2 maps them to the V2 keys and V3
 * maps them to the V3 keys. Each child fills its minimum, maximum and default values when its
 * controller is initialized.
 */
using System.Linq.Expressions;
using System;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Lighting;
using GalaSoft.MvvmLight.CommandWpf;
using LandeZa.OpticsPro.Interfaces;
using PropertyChangedExtension = PelveNex.DataBinding.Extensions.PropertyChangedExtension;

namespace Solvanex.Correction.SelectiveTonalControl.ViewModel
{
    internal class SelectiveTonalControlPaletteViewModel : CorrectionPaletteViewModelBase<ISelectiveTonalControlCorrection>
    {
        /// <summary>
        /// Both children are created once in the constructor and kept, so switching versions swaps
        /// existing instances rather than creating new ones.
        /// </summary>
        private readonly SelectiveTonalControlV3ViewModel tonalV3ViewModel;
        private readonly SelectiveTonalControlV2ViewModel tonalV2ViewModel;

        public SelectiveTonalControlPaletteViewModel()
        {
            tonalV2ViewModel = new SelectiveTonalControlV2ViewModel();
            Attach(tonalV2ViewModel);

            tonalV3ViewModel = new SelectiveTonalControlV3ViewModel();
            Attach(tonalV3ViewModel);
        }

        public override bool Active
        {
            // Active lives only here because both children throw NotSupportedException for it. The
            // setter passes true for both trailing flags, as every tone setter in this file does.
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, bool>((ISelectiveTonalControlCorrection c) => c.Active); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.Active, value, true, true); }
        }

        public ISelectiveTonalControlViewModel CurrentSelectiveTonalControlViewModel
        {
            get
            {
                // For example, lighting active with ManualV2 gives 2 and returns the V2 child,
                // while lighting inactive gives 3 whatever its mode. GetLightingVersion returns
                // only 2 or 3, so the default case is reached only if that method gains another
                // result.
                int lightingVersion = GetLightingVersion();
                switch (lightingVersion)
                {
                    case 2:
                        return tonalV2ViewModel;
                    case 3:
                        return tonalV3ViewModel;
                    default:
                        throw new NotSupportedException("Invalid lighting version");
                }
            }
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            // The base handling runs first for every change; only the lighting correction's mode
            // and Active are handled beyond it.
            base.ControllerValueChanged(correctionType, propertyName);

            if (typeof(ILightingCorrection) == correctionType)
            {
                // These two values are the inputs of GetLightingVersion, so a change in either may
                // swap the current child, and the binding has to read it again.
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression((ILightingCorrection c) => c.LightingMode) 
                    || propertyName == PropertyChangedExtension.GetPropertyNameFromExpression((ILightingCorrection c) => c.Active))
                {
                    RaisePropertyChanged(() => CurrentSelectiveTonalControlViewModel);
                }
                return;
            }
        }

        /// <summary>
        /// Returns 2 only when lighting is active and its mode is ManualV2 or Legacy; every other
        /// case, including inactive lighting, returns 3.
        /// </summary>
        private int GetLightingVersion()
        {
            if (Controller.GetValueOrDefault<ILightingCorrection, bool>((ILightingCorrection c) => c.Active))
            {
                LightingMode lightingMode = Controller.GetValueOrDefault<ILightingCorrection, LightingMode>((ILightingCorrection c) => c.LightingMode);
                if (lightingMode == LightingMode.ManualV2 || lightingMode == LightingMode.Legacy)
                {
                    return 2;
                }
            }
            return 3;
        }

    }

    /// <summary>
    /// Edits the V2 keys: each tone property reads and writes the matching V2 setting through
    /// Controller. Unlike the V3 child it does not override ControllerValueChanged, and its tone
    /// property names match the V2 key properties one for one.
    /// </summary>
    internal class SelectiveTonalControlV2ViewModel : CorrectionPaletteViewModelBase<ISelectiveTonalControlCorrection>, ISelectiveTonalControlViewModel
    {
        /// <summary>
        /// Activation belongs to the palette view model; any read or write of Active here throws
        /// NotSupportedException.
        /// </summary>
        public override bool Active { get { throw new NotSupportedException(); } set {throw new NotSupportedException();}  }
        /// <summary>
        /// The limits and default are filled by InitMinMaxDefaults through these private setters.
        /// </summary>
        public float MinHighLights { get; private set; }
        public float MaxHighLights { get; private set; }
        public float DefaultHighLights { get; private set; }
        public float HighLights
        {      
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.HighLights); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.HighLights, value, true, true); }
        }

        /// <summary>
        /// Unlike the other tones, the midtone limits and default have public setters, as
        /// ISelectiveTonalControlViewModel declares them.
        /// </summary>
        public float MinMidtones { get; set; }
        public float MaxMidtones { get; set; }
        public float DefaultMidtones { get; set; }
        public float Midtones
        {
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.Midtones); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.Midtones, value, true, true); }
        }

        public float MinLowLights { get; private set; }
        public float MaxLowLights { get; private set; }
        public float DefaultLowLights { get; private set; }
        public float LowLights
        {
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.LowLights); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.LowLights, value, true, true); }
        }

        public float MinBlackPoint { get; private set; }
        public float MaxBlackPoint { get; private set; }
        public float DefaultBlackPoint { get; private set; }
        public float BlackPoint
        {            
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.BlackPoint); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.BlackPoint, value, true, true); }
        }

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            // The base receives the new controller first, and the limits are read afterwards.
            base.ControllerInitialized(newController);
            InitMinMaxDefaults();
        }

        void InitMinMaxDefaults()
        {
            // Each call names one setting and the three properties that receive its minimum,
            // maximum and default, passed as expressions rather than values.
            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.HighLights,
                () => MinHighLights,
                () => MaxHighLights,
                () => DefaultHighLights);

            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.Midtones,
                () => MinMidtones,
                () => MaxMidtones,
                () => DefaultMidtones);

            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.LowLights,
                () => MinLowLights,
                () => MaxLowLights,
                () => DefaultLowLights);


            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.BlackPoint,
                () => MinBlackPoint,
                () => MaxBlackPoint,
                () => DefaultBlackPoint);
        }
       
    }

    /// <summary>
    /// Same shape as the V2 child but bound to the V3 keys: HighLights to HighLightsV3, Midtones to
    /// MidtonesV3, LowLights to ShadowsV3 and BlackPoint to BlackPointV3.
    /// </summary>
    internal class SelectiveTonalControlV3ViewModel : CorrectionPaletteViewModelBase<ISelectiveTonalControlCorrection>, ISelectiveTonalControlViewModel
    {
        public override bool Active { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public float MinHighLights { get; private set; }
        public float MaxHighLights { get; private set; }
        public float DefaultHighLights { get; private set; }
        public float HighLights
        {
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.HighLightsV3); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.HighLightsV3, value, true, true); }
        }

        public float MinMidtones { get; set; }
        public float MaxMidtones { get; set; }
        public float DefaultMidtones { get; set; }
        public float Midtones
        {
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.MidtonesV3); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.MidtonesV3, value, true, true); }
        }

        public float MinLowLights { get; private set; }
        public float MaxLowLights { get; private set; }
        public float DefaultLowLights { get; private set; }
        public float LowLights
        {
            // LowLights is stored under ShadowsV3, so the interface name and the key name differ
            // here.
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.ShadowsV3); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.ShadowsV3, value, true, true); }
        }

        public float MinBlackPoint { get; private set; }
        public float MaxBlackPoint { get; private set; }
        public float DefaultBlackPoint { get; private set; }
        public float BlackPoint
        {
            get { return Controller.GetValueOrDefault<ISelectiveTonalControlCorrection, float>((ISelectiveTonalControlCorrection c) => c.BlackPointV3); }
            set { Controller.SetValue((ISelectiveTonalControlCorrection c) => c.BlackPointV3, value, true, true); }
        }

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            InitMinMaxDefaults();
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            // The exposed names differ from the V3 key names, so a stored change is translated
            // here; for example, a change to ShadowsV3 raises a change for LowLights.
            base.ControllerValueChanged(correctionType, propertyName);

            if (typeof(ISelectiveTonalControlCorrection) == correctionType)
            {
                // The checks stop at the first match, and a change to WhitePointV3 or any other
                // property gets only the base handling.
                if (propertyName ==
                    PropertyChangedExtension.GetPropertyNameFromExpression((ISelectiveTonalControlCorrection c) =>
                        c.HighLightsV3))
                {
                    RaisePropertyChanged(() => HighLights);
                    return;
                }

                if (propertyName ==
                    PropertyChangedExtension.GetPropertyNameFromExpression((ISelectiveTonalControlCorrection c) => c.MidtonesV3))
                {
                    RaisePropertyChanged(() => Midtones);
                    return;
                }

                if (propertyName ==
                    PropertyChangedExtension.GetPropertyNameFromExpression(
                        (ISelectiveTonalControlCorrection c) => c.ShadowsV3))
                {
                    RaisePropertyChanged(() => LowLights);
                    return;
                }
                if (propertyName ==
                    PropertyChangedExtension.GetPropertyNameFromExpression((ISelectiveTonalControlCorrection c) => c.BlackPointV3))
                {
                    RaisePropertyChanged(() => BlackPoint);
                    return;
                }
            }
        }

        void InitMinMaxDefaults()
        {
            // The bounds and defaults are taken from the V3 settings named here, not from the V2
            // ones.
            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.HighLightsV3,
                () => MinHighLights,
                () => MaxHighLights,
                () => DefaultHighLights);

            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.MidtonesV3,
                () => MinMidtones,
                () => MaxMidtones,
                () => DefaultMidtones);

            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.ShadowsV3,
                () => MinLowLights,
                () => MaxLowLights,
                () => DefaultLowLights);


            InitMinMaxDefaultValue<float>((ISelectiveTonalControlCorrection c) => c.BlackPointV3,
                () => MinBlackPoint,
                () => MaxBlackPoint,
                () => DefaultBlackPoint);
        }

    }
}
