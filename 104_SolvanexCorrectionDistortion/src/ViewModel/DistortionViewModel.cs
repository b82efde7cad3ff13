using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Helpers;
using PelveNex.LocalizationHelpers;
using GalaSoft.MvvmLight;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Distortion.ViewModel
{
    /// <summary>
    /// Distortion view model.
    /// </summary>
    public class DistortionViewModel : CorrectionPaletteViewModelBase<IDistortionCorrection>
    {

        #region Constants
        /// <summary>
        /// Intensity is compared in UI units of 0 to 100, so this tolerance treats slider jitter
        /// below 0.0001 as no change.
        /// </summary>
        private const float Epsilon = 0.0001f;
        #endregion
        #region Accessors

        /// <summary>
        /// Gets or sets a value indicating whether this palette is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this palette is active; otherwise, <c>false</c>.
        /// </value>
        public override bool Active
        {
            get { return Controller.GetValueOrDefault<IDistortionCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<IDistortionCorrection>(c => c.Active, value, true, true); }
        }

        /// <summary>
        /// Gets a value indicating whether there is any caf lens on the image.
        /// </summary>
        public bool HasCaf
        {
            // Both flag bits must be set for the item to count as having a module.
            get { return (this.Controller.SourceItemState & SourceItemState.HasCaf) == SourceItemState.HasCaf; }
        }

        /// <summary>
        /// Gets the types of the current switch distortion.
        /// </summary>
        /// <value>
        /// The types of the current distortion.
        /// </value>
        public SwitchDistortionType CurrentSwitchDistortionType
        {
            get
            {
                // Outside preset editing the legacy auto flag decides the mode directly from
                // module presence. Otherwise a stored Auto type counts only when a module is
                // present or a preset is being edited, because presets are not tied to an image.
                if (AutoDistortionType && !IsPresetEdition)
                    if (HasCaf)
                        return SwitchDistortionType.Auto;
                    else
                        return SwitchDistortionType.Manual;
                else
                    if (Controller.GetValueOrDefault<IDistortionCorrection, DistortionType>(c => c.DistortionType) == DistortionType.Auto && (HasCaf || IsPresetEdition))
                    return SwitchDistortionType.Auto;
                else
                    return SwitchDistortionType.Manual;
            }
            set
            {
                // All writes share one transaction so listeners never see a type without its
                // matching intensity.
                using (Controller.OpenTransaction())
                {
                    // The legacy flag is cleared first so the explicit type written next is what
                    // the getters read.
                    Controller.SetValue<IDistortionCorrection>(c => c.DistortionTypeAuto, false, true, true);
                    if (value == SwitchDistortionType.Auto)
                    {
                        Controller.SetValue<IDistortionCorrection>(c => c.DistortionType, DistortionType.Auto, true, true);
                        // The stored intensity is a fraction: for example MaxIntensity 100 is
                        // stored as 1.0 and MinIntensity 0 as 0.0.
                        Controller.SetValue<IDistortionCorrection>(c => c.Intensity, MaxIntensity * 0.01f, true, true);
                    }
                    else
                    {
                        Controller.SetValue<IDistortionCorrection>(c => c.DistortionType, DistortionType.Barrel, true, true);
                        Controller.SetValue<IDistortionCorrection>(c => c.Intensity, MinIntensity * 0.01f, true, true);
                    }
                }
                this.RefreshSettings();
            }
        }

        /// <summary>
        /// Gets the types of the current manual distortion.
        /// </summary>
        /// <value>
        /// The types of the current manual distortion.
        /// </value>
        public DistortionType CurrentManualDistortionType
        {
            get
            {
                if (AutoDistortionType && !IsPresetEdition)
                    return DistortionType.Barrel;
                else
                { 
                    var result = Controller.GetValueOrDefault<IDistortionCorrection, DistortionType>(c => c.DistortionType);
                    // A stored Auto type without a module is shown as Barrel, the same fallback
                    // the validator writes.
                    if ((result == DistortionType.Auto) && (!HasCaf))
                    {
                        return DistortionType.Barrel;
                    }
                    return result;
                }
            }
            set
            {
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IDistortionCorrection>(c => c.DistortionTypeAuto, false, true, true);
                    Controller.SetValue<IDistortionCorrection>(c => c.DistortionType, value, true, true);
                    Controller.SetValue<IDistortionCorrection>(c => c.Intensity, MinIntensity * 0.01f, true, true);
                }

                this.RefreshSettings();
            }
        }

        /// <summary>
        /// Gets the auto distortion type.
        /// </summary>
        /// <value>
        /// The auto distortion type.
        /// </value>
        private bool AutoDistortionType
        {
            get
            {
                return Controller.GetValueOrDefault<IDistortionCorrection, bool>(c => c.DistortionTypeAuto);
            }
        }

        /// <summary>
        /// Event method called when the user changes the distortion type.
        /// </summary>
        /// <param name="distortionType">The distortion type.</param>
        internal void OnSwitchDistortionTypeEdit(SwitchDistortionType distortionType)
        {
            // Clicks only write through while the legacy flag is set; otherwise the normal
            // SelectedItem binding already stored the value, and writing it again would reset
            // intensity.
            if (AutoDistortionType)
                this.CurrentSwitchDistortionType = distortionType;
        }

        /// <summary>
        /// Event method called when the user changes the distortion type.
        /// </summary>
        /// <param name="distortionType">The distortion type.</param>
        internal void OnManualDistortionTypeEdit(DistortionType distortionType)
        {
            if (AutoDistortionType)
                this.CurrentManualDistortionType = distortionType;
        }

        /// <summary>
        /// Gets a value indicating whether the switch distortion type is auto.
        /// </summary>
        /// <value>
        /// <c>true</c> if the switch distortion type is auto; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoDistortionMode
        {
            get { return this.CurrentSwitchDistortionType == SwitchDistortionType.Auto; }
        }

        /// <summary>
        /// Gets a value indicating whether the switch distortion type is manual.
        /// </summary>
        /// <value>
        /// <c>true</c> if the switch distortion type is manual; otherwise, <c>false</c>.
        /// </value>
        public bool IsManualDistortionMode
        {
            get { return this.CurrentSwitchDistortionType == SwitchDistortionType.Manual; }
        }

        /// <summary>
        /// Gets the intensity value (in 1/100).
        /// </summary>
        /// <value>
        /// The intensity.
        /// </value>
        public float Intensity
        {
            get
            {
                // In UI units: a stored 0.35 shows as 35. Under the legacy flag the stored value
                // is ignored and the extreme matching the mode is shown.
                if (!AutoDistortionType || IsPresetEdition)
                {
                    var result = Controller.GetValueOrDefault<IDistortionCorrection, DistortionType>(c => c.DistortionType);
                    if ((result == DistortionType.Auto) && (!HasCaf))
                    {
                        return 0;
                    }
                    return 100 * Controller.GetValueOrDefault<IDistortionCorrection, float>(c => c.Intensity);
                }
                else
                   return (this.CurrentSwitchDistortionType == SwitchDistortionType.Auto) ? this.MaxIntensity : this.MinIntensity;
            }
            set
            {
                // Writing only on a real change keeps repeated slider updates from rewriting type
                // and flag each time.
                if (!MathHelper.IsEqualTo(value, this.Intensity, Epsilon))
                {
                    using (Controller.OpenTransaction())
                    {
                        var shownType = (this.CurrentSwitchDistortionType == SwitchDistortionType.Auto) ? DistortionType.Auto : this.CurrentManualDistortionType;
                        this.intensityAuto = false;
                        Controller.SetValue<IDistortionCorrection>(c => c.DistortionTypeAuto, false, true, true);
                        // The type shown is written together with the intensity so that clearing
                        // the legacy flag does not change the mode the user sees.
                        Controller.SetValue<IDistortionCorrection>(c => c.DistortionType, shownType, true, true);
                        Controller.SetValue<IDistortionCorrection>(c => c.Intensity, value * 0.01f, true, true);
                    }
                    this.RefreshSettings();
                }
            }
        }

        /// <summary>
        /// Gets the default intensity.
        /// </summary>
        /// <value>
        /// The default intensity.
        /// </value>
        public float DefaultIntensity
        {
            get { return this.IsAutoDistortionMode ? 100 : 0; }
        }

        /// <summary>
        /// Gets the minimum value for the intensity.
        /// </summary>
        /// <value>
        /// The min intensity.
        /// </value>
        public float MinIntensity { get; private set; }

        /// <summary>
        /// Gets the maximum value for the intensity
        /// </summary>
        /// <value>
        /// The max intensity.
        /// </value>
        public float MaxIntensity { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the intensity is managed by the auto setting.
        /// </summary>
        /// <value>
        /// <c>true</c> if [intensity auto]; otherwise, <c>false</c>.
        /// </value>
        public bool IntensityAuto
        {
            get
            {
                // Auto intensity holds only while the value still sits at the maximum; moving the
                // slider away ends it even if the flag is set.
                return this.intensityAuto && this.Intensity == this.MaxIntensity;
            }
            set
            {
                this.intensityAuto = value;
                if (this.intensityAuto)
                {
                    Controller.SetValue<IDistortionCorrection>(c => c.Intensity, this.MaxIntensity * 0.01f, true, true);

                }
                this.RefreshSettings();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to keep the ratio.
        /// </summary>
        /// <value>
        /// <c>true</c> if the distortion keeps the ratio; otherwise, <c>false</c>.
        /// </value>
        public bool KeepRatio
        {
            get { return Controller.GetValueOrDefault<IDistortionCorrection, bool>(c => c.KeepRatio); }
            set { Controller.SetValue<IDistortionCorrection>(c => c.KeepRatio, value, true, true); }
        }

        /// <summary>
        /// Gets a value indicating whether there can have auto distortion in this image.
        /// </summary>
        public bool CanHaveAutoDistortion
        {
            // Presets can choose Auto even without a module because they are applied to other
            // images later.
            get { return HasCaf || IsPresetEdition; }
        }

        /// <summary>
        /// Gets the available manual distortion types.
        /// </summary>
        /// <value>
        /// The available manual distortion types.
        /// </value>
        public IEnumerable<DistortionType> AvailableManualDistortionTypes
        {
            get { return ManualDistortionTypesCache; }
        }

        /// <summary>
        /// Gets the available switch distortion types.
        /// </summary>
        /// <value>
        /// The available switch distortion types.
        /// </value>
        public IEnumerable<SwitchDistortionType> AvailableSwitchDistortionTypes
        {
            get { return (this.CanHaveAutoDistortion) ? SwitchDistortionTypesCache : SwitchDistortionTypesCacheNoAuto; }
        }

        #endregion

        #region Overrides of CorrectionPaletteViewModelBase

        /// <summary>
        /// Called when the controller is initialized.
        /// </summary>
        /// <param name="newController">The new controller.</param>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            // Range must be read before the first refresh so Intensity and the defaults use the
            // validator limits; without a range validator both limits stay 0.
            this.InitMinMaxDefault();
            this.Controller.SourceItemStateChanged += CafStatusChanged;
            this.RefreshSettings();
        }

        /// <summary>
        /// Called when the managed object is about to be cleanup.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.Controller.SourceItemStateChanged -= CafStatusChanged;
        }

        /// <summary>
        /// Notify the properties in relation with the correction that just changed its value.
        /// </summary>
        /// <param name="correctionType">Type of the correction.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (typeof(IDistortionCorrection) == correctionType)
            {
                // Reaching 100 in Auto mode through any of these properties marks intensity as
                // automatic again.
                if ((propertyName == "Intensity" || propertyName == "DistortionType"|| propertyName == "DistortionTypeAuto")&&
                    IsAutoDistortionMode && (Intensity == 100))
                {
                    this.IntensityAuto = true;
                }
                this.RefreshSettings();                

            }
        }

        /// <summary>
        /// Generates the manual distortion types cache.
        /// </summary>
        /// <returns>Returns manual distortion cache.</returns>
        private static IEnumerable<DistortionType> GenerateManualDistortionTypesCache()
        {
           // Auto is left out because it is offered only through the switch list.
           return Enum.GetValues(typeof(DistortionType)).Cast<DistortionType>().Where(distortionType => distortionType != DistortionType.Auto);
        }

        /// <summary>
        /// Called when [distortion caf change].
        /// </summary>
        private void CafStatusChanged()
        {
            this.RefreshSettings();
        }

        /// <summary>
        /// Init min, max and default intensity value from validator.
        /// </summary>
        private void InitMinMaxDefault()
        {
            var intensityValidator = this.Controller.GetValueValidator<IDistortionCorrection>(c => c.Intensity) as IAppKitValueRangeValidator;
            if (intensityValidator != null)
            {
                this.MinIntensity = 100 * (float)intensityValidator.MinValue;
                this.MaxIntensity = 100 * (float)intensityValidator.MaxValue;
            }

            RaisePropertyChanged(() => this.DefaultIntensity);
            RaisePropertyChanged(() => this.MinIntensity);
            RaisePropertyChanged(() => this.MaxIntensity);
        }

        /// <summary>
        /// Updates the global auto status.
        /// </summary>
        private void UpdateGlobalAuto()
        {
            // When Auto type and automatic intensity both hold, the legacy flag is removed so the
            // settings need no extra value to mean auto.
            this.IsGlobalAuto = this.CurrentSwitchDistortionType == SwitchDistortionType.Auto && IntensityAuto;
            if (this.IsGlobalAuto)
            {
                Controller.RemoveValue<IDistortionCorrection>(c => c.DistortionTypeAuto);
            }
        }

        /// <summary>
        /// Refreshes the settings.
        /// </summary>
        private void RefreshSettings()
        {
            // Every derived property is raised because each one depends on several stored values
            // and on module presence.
            RaisePropertyChanged(() => CanHaveAutoDistortion);
            RaisePropertyChanged(() => HasCaf);
            RaisePropertyChanged(() => IntensityAuto);
            RaisePropertyChanged(() => Intensity);
            RaisePropertyChanged(() => CurrentSwitchDistortionType);
            RaisePropertyChanged(() => CurrentManualDistortionType);
            RaisePropertyChanged(() => IsAutoDistortionMode);
            RaisePropertyChanged(() => IsManualDistortionMode);
            RaisePropertyChanged(() => AvailableSwitchDistortionTypes);
            RaisePropertyChanged(() => DefaultIntensity);
            this.UpdateGlobalAuto();
        }

        #endregion
        #region Fields
        private bool intensityAuto = true;
        internal static readonly IEnumerable<DistortionType> ManualDistortionTypesCache = GenerateManualDistortionTypesCache();
        internal static readonly IEnumerable<SwitchDistortionType> SwitchDistortionTypesCache = new[] { SwitchDistortionType.Auto, SwitchDistortionType.Manual };
        internal static readonly IEnumerable<SwitchDistortionType> SwitchDistortionTypesCacheNoAuto = new[] { SwitchDistortionType.Manual };
        #endregion

        /// <summary>
        /// Distortion type enumeration relative to ViewModel
        /// </summary>
        [Localizable(true), TypeConverter(typeof(LocalizedEnumConverter))]
        public enum SwitchDistortionType
        {
            /// <summary>
            /// Distortion type Auto (with LandeZa Optics Module)
            /// </summary>
            [LocalizableEnum("Auto with LandeZa Optics Module")]
            Auto,
            /// <summary>
            /// Distortion type manual
            /// </summary>
            [LocalizableEnum("Manual")]
            Manual,
        }
    }
}
