/*
 * Presents the vignetting settings to the palette. Active and the four slider values read through
 * the controller with defaults and write straight back, so the view model keeps no copy of them.
 * Each slider also gets min, max and default properties, filled when a controller is initialised.
 * Palette visibility follows feature activation, and IsToolVisible follows whether the tool can be
 * activated. Both are refreshed in UpdateRestriction.
 */
using System;
using System.Linq.Expressions;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.CreativeVignetting.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Interfaces;
using PelveNex.UI.Interfaces;
using GalaSoft.MvvmLight;


namespace Solvanex.Correction.CreativeVignetting.ViewModel
{
    internal class CreativeVignettingViewModel : CorrectionToolPaletteRestrictedViewModelBase<ICreativeVignettingCorrection>
    {
        private readonly ICreativeVignettingFeature feature;

        internal CreativeVignettingViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper, ICreativeVignettingFeature feature, IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool)
            : base(activationService, dispatcherHelper, previewToolViewModelFactory, previewTool)
        {
            // A null feature is rejected here, and the other arguments go to the base class.
            if (feature == null) throw new ArgumentNullException("feature");
            this.feature = feature;
        }

        public override bool Active
        {
            // With no stored value, the getter returns the controller's default. The setter writes
            // directly to the controller.
            get { return Controller.GetValueOrDefault<ICreativeVignettingCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<ICreativeVignettingCorrection>(c => c.Active, value); }
        }

        public float CornerAttenuation
        {
            get { return Controller.GetValueOrDefault<ICreativeVignettingCorrection, float>(c => c.CornerAttenuation); }
            set { Controller.SetValue<ICreativeVignettingCorrection>(c => c.CornerAttenuation, value); }
        }

        /// <summary>
        /// These Default, Min and Max properties have private setters. They receive values only
        /// through the InitMinMaxDefaultValue calls in InitMinMaxDefault.
        /// </summary>
        public float DefaultCornerAttenuation { get; private set; }

        public float MinCornerAttenuation { get; private set; }

        public float MaxCornerAttenuation { get; private set; }

        public float MidFieldAttenuation
        {
            get { return Controller.GetValueOrDefault<ICreativeVignettingCorrection, float>(c => c.MidFieldAttenuation); }
            set { Controller.SetValue<ICreativeVignettingCorrection>(c => c.MidFieldAttenuation, value); }
        }

        public float DefaultMidFieldAttenuation { get; private set; }

        public float MinMidFieldAttenuation { get; private set; }

        public float MaxMidFieldAttenuation { get; private set; }

        public float Roundness
        {
            get { return Controller.GetValueOrDefault<ICreativeVignettingCorrection, float>(c => c.Roundness); }
            set { Controller.SetValue<ICreativeVignettingCorrection>(c => c.Roundness, value); }
        }

        public float DefaultRoundness { get; private set; }

        public float MinRoundness { get; private set; }

        public float MaxRoundness { get; private set; }

        public float Transition
        {
            get { return Controller.GetValueOrDefault<ICreativeVignettingCorrection, float>(c => c.Transition); }
            set { Controller.SetValue<ICreativeVignettingCorrection>(c => c.Transition, value); }
        }

        public float DefaultTransition { get; private set; }

        public float MinTransition { get; private set; }

        public float MaxTransition { get; private set; }

        /// <summary>
        /// Computed on each read. The view learns of changes only through the notification raised
        /// in UpdateRestriction.
        /// </summary>
        public bool IsToolVisible { get { return feature.IsToolActivable; } }


        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            // The bounds and defaults are refreshed after the base handling each time a controller
            // is initialised.
            base.ControllerInitialized(newController);
            InitMinMaxDefault();
        }


        protected override void UpdateRestriction()
        {
            // Hides the whole palette when the feature is not activated, then tells the view to
            // re-read the tool button's visibility.
            IsVisible = feature.IsActivated;
            RaisePropertyChanged(() => IsToolVisible);
        }

        private void InitMinMaxDefault()
        {
            // Each call names one correction property and the view-model properties that receive
            // its minimum, maximum and default, in that order.
            InitMinMaxDefaultValue<float>(p => p.CornerAttenuation,
                                   () => MinCornerAttenuation, () => MaxCornerAttenuation,
                                   () => DefaultCornerAttenuation);
            InitMinMaxDefaultValue<float>(p => p.MidFieldAttenuation,
                                   () => MinMidFieldAttenuation, () => MaxMidFieldAttenuation,
                                   () => DefaultMidFieldAttenuation);
            InitMinMaxDefaultValue<float>(p => p.Roundness,
                                   () => MinRoundness, () => MaxRoundness,
                                   () => DefaultRoundness);
            InitMinMaxDefaultValue<float>(p => p.Transition,
                                   () => MinTransition, () => MaxTransition,
                                   () => DefaultTransition);
        }
    }
}
