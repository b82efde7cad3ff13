/*
 * Binds the vignetting palette to the settings controller: each public property reads the
 * effective value through Controller and writes changes back inside a controller transaction. When
 * the intensity or clipping auto flag is on, the getter returns the computed default instead of
 * the stored value. Most edits write VignettingTypeAuto false, and UpdateGlobalAuto removes it
 * again once type, intensity and clipping are all automatic. Whether Auto is offered depends on
 * the source's HasCaf state or on preset editing, so controller changes and source-state events
 * both lead to RaiseAllPropertiesChanged and UpdateGlobalAuto. ControllerInitialized subscribes to
 * source-state events and Cleanup detaches them.
 */
using Solvanex.Correction.Common.Extensions;
using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.Helpers;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;

namespace Solvanex.Correction.Vignetting.ViewModel
{
    public class VignettingViewModel : CorrectionPaletteViewModelBase<IVignettingCorrection>
    {
        /// <summary>
        /// Tolerance for the float setters: a new intensity or clipping within 0.0001 of the
        /// current effective value is ignored, so rebinding the same slider value writes nothing
        /// and keeps the auto flags.
        /// </summary>
        private const float Epsilon = 0.0001f;

        /// <summary>
        /// Shared option lists handed out by AvailableVignettingTypes; the second is used when Auto
        /// cannot be offered for the current source.
        /// </summary>
        internal static readonly IEnumerable<VignettingType> VignettingTypesCache = new[] { VignettingType.Auto, VignettingType.Manual };
        internal static readonly IEnumerable<VignettingType> VignettingTypesCacheNoAuto = new[] { VignettingType.Manual };

        #region Plugin activation management

        public override bool Active
        {
            get { return Controller.GetValueOrDefault<IVignettingCorrection, bool>(c => c.Active); }
            // The first time Active gets an explicit value, the current effective settings are
            // written into the controller and listeners are refreshed before the flag itself is
            // stored, so enabling the correction freezes what the palette was showing.
            set
            {
                if (!Controller.HasValue<IVignettingCorrection>(c => c.Active))
                {
                    SetAllCorrectionSettings();
                    RaiseAllPropertiesChanged();
                }

                Controller.SetValue<IVignettingCorrection>(c => c.Active, value, true);
            }
        }

        #endregion

        #region Vignetting Type management

        public VignettingType VignettingType
        {
            get
            {
                // Without HasCaf on the source and outside preset editing, a stored Auto type is
                // reported as Manual.
                if (!AutoVignettingModeAvailable)
                {
                    return VignettingType.Manual;
                }

                return Controller.GetValueOrDefault<IVignettingCorrection, VignettingType>(c => c.VignettingType);
            }
            set
            {
                // Resets the dependent values to the new mode's defaults. DefaultIntensity is
                // recomputed after the type is stored because it reads the type back; for example,
                // Manual gives a default of 0, so intensity drops to 0.
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingType, value, true);
                    InitDefaultIntensity();
                    VignettingIntensity = DefaultIntensity;
                    // Auto switches both auto flags on, so the getters fall back to the defaults;
                    // Manual switches them off and resets mid-field to its default.
                    if (value == VignettingType.Auto)
                    {
                        VignettingIntensityAuto = true;
                        VignettingClipping = DefaultClipping;
                        VignettingClippingAuto = true;
                    }
                    else
                    {
                        VignettingIntensityAuto = false;
                        VignettingClippingAuto = false;
                        VignettingMidFieldIntensity = DefaultMidFieldIntensity;
                    }

                    // Writes the resulting effective values explicitly, with VignettingTypeAuto
                    // false, before UpdateGlobalAuto may remove that flag again when everything is
                    // automatic.
                    SetAllCorrectionSettings();
                    RaiseAllPropertiesChanged();
                    UpdateGlobalAuto();
                }
            }
        }

        #endregion

        #region Vignetting Intensity

        public float MinIntensity { get; private set; }

        public float MaxIntensity { get; private set; }

        /// <summary>
        /// Depends on the current type (see InitDefaultIntensity), unlike the clipping and
        /// mid-field defaults, which are read only at initialisation.
        /// </summary>
        public float DefaultIntensity { get; private set; }

        public float VignettingIntensity
        {
            get
            {
                // This branch is reached only in preset editing without HasCaf, because otherwise
                // VignettingType already reports Manual. It shows 0 unless automatic typing is
                // still on, matching what the validator does to CAF-less sources.
                if (VignettingType == VignettingType.Auto &&
                    !Controller.GetValueOrDefault<IVignettingCorrection, bool>(c => c.VignettingTypeAuto) &&
                    (Controller.SourceItemState & SourceItemState.HasCaf) != SourceItemState.HasCaf)
                {
                    return 0.0f;
                }

                // With the auto flag on, the stored value is ignored and the type-dependent
                // default is shown.
                return VignettingIntensityAuto
                           ? DefaultIntensity
                           : Controller.GetValueOrDefault<IVignettingCorrection, float>(c => c.VignettingIntensity);
            }
            set
            {
                if (MathHelper.IsEqualTo(value, VignettingIntensity, Epsilon))
                {
                    return;
                }

                using (Controller.OpenTransaction())
                {
                    // A manual edit ends automatic typing and automatic intensity, and pins the
                    // currently shown type so it no longer depends on defaults.
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingTypeAuto, false, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingIntensityAuto, false, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingType, VignettingType, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingIntensity, value, true);
                    UpdateGlobalAuto();
                }
            }
        }

        public bool VignettingIntensityAuto
        {
            get { return Controller.GetValueOrDefault<IVignettingCorrection, bool>(c => c.VignettingIntensityAuto); }
            set
            {
                if (value == VignettingIntensityAuto)
                {
                    return;
                }

                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingTypeAuto, false, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingIntensityAuto, value, true);
                    // Leaving auto stores the default as the starting value. Entering auto deletes
                    // the stored value so the getter returns DefaultIntensity, and the
                    // notification refreshes the bound intensity.
                    if (!value)
                    {
                        Controller.SetValue<IVignettingCorrection>(c => c.VignettingIntensity, DefaultIntensity, true);
                    }
                    else
                    {
                        Controller.RemoveValue<IVignettingCorrection>(c => c.VignettingIntensity);
                        this.RaisePropertyChanged(() => VignettingIntensity);
                    }

                    UpdateGlobalAuto();
                }
            }
        }
        #endregion

        #region Vignetting Clipping

        public float MinClipping { get; private set; }

        public float MaxClipping { get; private set; }

        public float DefaultClipping { get; private set; }

        public float VignettingClipping
        {
            get
            {
                // Clipping has no CAF-dependent zero case; the auto flag alone decides between the
                // default and the stored value.
                return VignettingClippingAuto
                           ? DefaultClipping
                           : Controller.GetValueOrDefault<IVignettingCorrection, float>(c => c.VignettingClipping);
            }
            set
            {
                if (MathHelper.IsEqualTo(value, VignettingClipping, Epsilon))
                {
                    return;
                }

                using (Controller.OpenTransaction())
                {
                    // Unlike the intensity setter, this one does not pin the type.
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingTypeAuto, false, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingClippingAuto, false, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingClipping, value, true);
                    UpdateGlobalAuto();
                }
            }
        }

        public bool VignettingClippingAuto
        {
            get { return Controller.GetValueOrDefault<IVignettingCorrection, bool>(c => c.VignettingClippingAuto); }
            set
            {
                if (value == VignettingClippingAuto)
                {
                    return;
                }

                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingTypeAuto, false, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingClippingAuto, value, true);
                    // Same pattern as VignettingIntensityAuto: switching auto off stores
                    // DefaultClipping, and switching it on removes the stored clipping.
                    if (!value)
                    {
                        Controller.SetValue<IVignettingCorrection>(c => c.VignettingClipping, DefaultClipping, true);
                    }
                    else
                    {
                        Controller.RemoveValue<IVignettingCorrection>(c => c.VignettingClipping);
                        this.RaisePropertyChanged(() => VignettingClipping);
                    }

                    UpdateGlobalAuto();
                }
            }
        }

        #endregion

        #region Mid field

        public float MinMidFieldIntensity { get; private set; }

        public float MaxMidFieldIntensity { get; private set; }

        public float DefaultMidFieldIntensity { get; private set; }

        public float VignettingMidFieldIntensity
        {
            get
            {
                // Same zero case as VignettingIntensity; mid-field has no auto flag.
                if (VignettingType == VignettingType.Auto &&
                    !Controller.GetValueOrDefault<IVignettingCorrection, bool>(c => c.VignettingTypeAuto) &&
                    (Controller.SourceItemState & SourceItemState.HasCaf) != SourceItemState.HasCaf)
                {
                    return 0.0f;
                }

                return Controller.GetValueOrDefault<IVignettingCorrection, float>(c => c.VignettingMidFieldIntensity);
            }
            set
            {
                // There is no epsilon check here. The current type and effective intensity are
                // stored along with the new mid-field value, so an automatic intensity becomes a
                // stored number while its auto flag stays as it is, and UpdateGlobalAuto is not
                // called.
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingTypeAuto, false, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingType, VignettingType, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingIntensity, VignettingIntensity, true);
                    Controller.SetValue<IVignettingCorrection>(c => c.VignettingMidFieldIntensity, value, true);
                }
            }
        }

        #endregion

        #region VignettingType list management

        /// <summary>
        /// True when the source state carries the HasCaf flag or a preset is being edited; drives
        /// VignettingType, the zero cases and the offered type list.
        /// </summary>
        private bool AutoVignettingModeAvailable
        {
            get { return (Controller.SourceItemState & SourceItemState.HasCaf) == SourceItemState.HasCaf || IsPresetEdition; }
        }

        public bool IsAutoVignettingMode
        {
            get { return VignettingType == VignettingType.Auto; }
        }

        public bool IsManualVignettingMode
        {
            get { return VignettingType == VignettingType.Manual; }
        }

        public IEnumerable<VignettingType> AvailableVignettingTypes
        {
            get { return AutoVignettingModeAvailable ? VignettingTypesCache : VignettingTypesCacheNoAuto; }
        }

        #endregion

        #region Overridable methods

        /// <summary>
        /// After base initialisation, subscribes to source-state changes, reads the ranges and
        /// defaults and computes IsGlobalAuto for the loaded settings.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            Controller.SourceItemStateChanged += OnCafStatusChanged;
            InitMinMaxDefaults();
            UpdateGlobalAuto();
        }

        /// <summary>
        /// Detaches the handler added in ControllerInitialized.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            Controller.SourceItemStateChanged -= OnCafStatusChanged;
        }

        /// <summary>
        /// Only vignetting changes are handled. A type or automatic-typing change can alter
        /// DefaultIntensity and the value getters, so everything is refreshed; an auto-flag change
        /// refreshes only the value it masks.
        /// </summary>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            if (correctionType == typeof(IVignettingCorrection))
            {
                base.ControllerValueChanged(correctionType, propertyName);
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IVignettingCorrection>(vm => vm.VignettingType))
                {
                    InitDefaultIntensity();
                    RaiseAllPropertiesChanged();
                }
                else if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IVignettingCorrection>(vm => vm.VignettingTypeAuto))
                {
                    InitDefaultIntensity();
                    RaiseAllPropertiesChanged();
                }
                else if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IVignettingCorrection>(vm => vm.VignettingIntensityAuto))
                {
                    this.RaisePropertyChanged(() => VignettingIntensity);
                }
                else if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IVignettingCorrection>(vm => vm.VignettingClippingAuto))
                {
                    this.RaisePropertyChanged(() => VignettingClipping);
                }

                UpdateGlobalAuto();
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// A change in source state can toggle HasCaf, which flips the available types, the
        /// reported type and the zero cases.
        /// </summary>
        private void OnCafStatusChanged()
        {
            RaiseAllPropertiesChanged();
            UpdateGlobalAuto();
        }

        /// <summary>
        /// Intensity gets only its range here, since InitDefaultIntensity recomputes its default
        /// whenever the type changes.
        /// </summary>
        private void InitMinMaxDefaults()
        {
            InitDefaultIntensity();
            InitMinMaxValues<float>(c => c.VignettingIntensity, () => MinIntensity, () => MaxIntensity);
            InitMinMaxDefaultValue<float>(c => c.VignettingClipping, () => MinClipping, () => MaxClipping, () => DefaultClipping);
            InitMinMaxDefaultValue<float>(c => c.VignettingMidFieldIntensity, () => MinMidFieldIntensity, () => MaxMidFieldIntensity, () => DefaultMidFieldIntensity);
        }

        /// <summary>
        /// Auto with a controller default uses that default; Manual, or no default, gives 0. For
        /// example, Manual leaves DefaultIntensity at 0 whatever the stored default is.
        /// </summary>
        private void InitDefaultIntensity()
        {
            if (VignettingType == VignettingType.Auto &&
                Controller.HasDefaultValue<IVignettingCorrection>(k => k.VignettingIntensity))
            {
                DefaultIntensity = (float)Controller.GetDefaultValue<IVignettingCorrection>(c => c.VignettingIntensity);
            }
            else
            {
                DefaultIntensity = 0.0f;
            }

            RaisePropertyChanged(() => DefaultIntensity);
        }

        /// <summary>
        /// IsGlobalAuto holds only when the type is Auto and both intensity and clipping follow
        /// their defaults. In that state the stored VignettingTypeAuto is removed, so reads of it
        /// fall back to its default.
        /// </summary>
        private void UpdateGlobalAuto()
        {
            IsGlobalAuto = IsAutoVignettingMode && VignettingIntensityAuto && VignettingClippingAuto;

            if (IsGlobalAuto)
            {
                Controller.RemoveValue<IVignettingCorrection>(c => c.VignettingTypeAuto);
            }
        }

        private void RaiseAllPropertiesChanged()
        {
            // DefaultIntensity is recomputed first so the notified values read the current
            // default.
            InitDefaultIntensity();
            RaisePropertyChanged(() => AvailableVignettingTypes);
            RaisePropertyChanged(() => IsAutoVignettingMode);
            RaisePropertyChanged(() => IsManualVignettingMode);
            RaisePropertyChanged(() => VignettingType);
            RaisePropertyChanged(() => DefaultIntensity);
            RaisePropertyChanged(() => MinIntensity);
            RaisePropertyChanged(() => MaxIntensity);
            RaisePropertyChanged(() => VignettingIntensity);
            RaisePropertyChanged(() => VignettingIntensityAuto);
            RaisePropertyChanged(() => DefaultClipping);
            RaisePropertyChanged(() => MinClipping);
            RaisePropertyChanged(() => MaxClipping);
            RaisePropertyChanged(() => VignettingClipping);
            RaisePropertyChanged(() => VignettingClippingAuto);
            RaisePropertyChanged(() => DefaultMidFieldIntensity);
            RaisePropertyChanged(() => MinMidFieldIntensity);
            RaisePropertyChanged(() => MaxMidFieldIntensity);
            RaisePropertyChanged(() => VignettingMidFieldIntensity);
        }

        /// <summary>
        /// Copies the effective value of each setting except Active into the controller, so
        /// auto-masked or zeroed values become stored ones, and marks VignettingTypeAuto false.
        /// </summary>
        private void SetAllCorrectionSettings()
        {
            using (Controller.OpenTransaction())
            {
                Controller.SetValue<IVignettingCorrection>(c => c.VignettingTypeAuto, false, true);
                Controller.SetValue<IVignettingCorrection>(c => c.VignettingType, VignettingType, true);
                Controller.SetValue<IVignettingCorrection>(c => c.VignettingIntensity, VignettingIntensity, true);
                Controller.SetValue<IVignettingCorrection>(c => c.VignettingIntensityAuto, VignettingIntensityAuto, true);
                Controller.SetValue<IVignettingCorrection>(c => c.VignettingClipping, VignettingClipping, true);
                Controller.SetValue<IVignettingCorrection>(c => c.VignettingClippingAuto, VignettingClippingAuto, true);
                Controller.SetValue<IVignettingCorrection>(c => c.VignettingMidFieldIntensity, VignettingMidFieldIntensity, true);
            }
        }

        #endregion
    }
}
