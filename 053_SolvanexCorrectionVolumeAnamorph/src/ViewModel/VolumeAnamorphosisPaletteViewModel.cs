/*
 * Exposes the volume anamorphosis correction to its palette, reading and writing the type, the
 * active flag and the three strengths through the controller with a lambda per correction
 * property. The strengths' ranges and defaults are filled once a controller is attached, in
 * ControllerInitialized. IsCylindrical and IsSpherical are derived from Type, have no setter and
 * no controller value, so they are raised by hand both when a controller arrives and when the
 * controller reports a change of Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.VolumeAnamorphosis.ViewModel
{
    /// <summary>
    /// Volume anamorphosis palette: the type, and the radial strength (Spherical, "Diagonal") or the
    /// horizontal and vertical strengths (Cylindrical, "Horizontal / Vertical").
    /// </summary>
    public class VolumeAnamorphosisPaletteViewModel : CorrectionPaletteViewModelBase<IVolumeAnamorphosisCorrection>
    {
        /// <summary>
        /// Every enum value, in the order Enum.GetValues gives, materialised once by ToArray and
        /// shared by all palette instances as the list of choices.
        /// </summary>
        private static readonly IEnumerable<VolumeAnamorphosisType> Types = Enum.GetValues(typeof(VolumeAnamorphosisType)).Cast<VolumeAnamorphosisType>().ToArray();

        public override bool Active
        {
            get { return Controller.GetValueOrDefault<IVolumeAnamorphosisCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<IVolumeAnamorphosisCorrection>(c => c.Active, value); }
        }

        public IEnumerable<VolumeAnamorphosisType> AvailableTypes
        {
            get { return Types; }
        }

        public VolumeAnamorphosisType Type
        {
            get { return Controller.GetValueOrDefault<IVolumeAnamorphosisCorrection, VolumeAnamorphosisType>(c => c.Type); }
            set { Controller.SetValue<IVolumeAnamorphosisCorrection>(c => c.Type, value); }
        }

        /// <summary>
        /// The radial strength applies to the Spherical type, the horizontal and vertical ones to the
        /// Cylindrical type.
        /// </summary>
        public bool IsCylindrical
        {
            get { return Type == VolumeAnamorphosisType.Cylindrical; }
        }

        public bool IsSpherical
        {
            // Plain negation of IsCylindrical: any Type other than Cylindrical, not just
            // Spherical, counts as spherical and shows the radial strength.
            get { return !IsCylindrical; }
        }

        public float RadialIntensity
        {
            get { return Controller.GetValueOrDefault<IVolumeAnamorphosisCorrection, float>(c => c.RadialIntensity); }
            set { Controller.SetValue<IVolumeAnamorphosisCorrection>(c => c.RadialIntensity, value); }
        }

        /// <summary>
        /// Only this class can set the ranges and defaults, so they stay at 0 until
        /// ControllerInitialized fills them.
        /// </summary>
        public float MinRadialIntensity { get; private set; }

        public float MaxRadialIntensity { get; private set; }

        public float DefaultRadialIntensity { get; private set; }

        public float HorizontalIntensity
        {
            get { return Controller.GetValueOrDefault<IVolumeAnamorphosisCorrection, float>(c => c.HorizontalIntensity); }
            set { Controller.SetValue<IVolumeAnamorphosisCorrection>(c => c.HorizontalIntensity, value); }
        }

        public float MinHorizontalIntensity { get; private set; }

        public float MaxHorizontalIntensity { get; private set; }

        public float DefaultHorizontalIntensity { get; private set; }

        public float VerticalIntensity
        {
            get { return Controller.GetValueOrDefault<IVolumeAnamorphosisCorrection, float>(c => c.VerticalIntensity); }
            set { Controller.SetValue<IVolumeAnamorphosisCorrection>(c => c.VerticalIntensity, value); }
        }

        public float MinVerticalIntensity { get; private set; }

        public float MaxVerticalIntensity { get; private set; }

        public float DefaultVerticalIntensity { get; private set; }

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            // Each call passes the correction property and the min, max and default properties to
            // fill as expressions; the same pattern repeats for the horizontal and vertical
            // strengths.
            InitMinMaxDefaultValue<float>(c => c.RadialIntensity, () => MinRadialIntensity, () => MaxRadialIntensity, () => DefaultRadialIntensity);
            InitMinMaxDefaultValue<float>(c => c.HorizontalIntensity, () => MinHorizontalIntensity, () => MaxHorizontalIntensity, () => DefaultHorizontalIntensity);
            InitMinMaxDefaultValue<float>(c => c.VerticalIntensity, () => MinVerticalIntensity, () => MaxVerticalIntensity, () => DefaultVerticalIntensity);
            // The derived flags depend on the new controller's Type, so bindings must be told to
            // read them again even though no controller value has changed.
            RaisePropertyChanged(() => IsCylindrical);
            RaisePropertyChanged(() => IsSpherical);
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            // The base raises the changed property itself (Type, RadialIntensity, ...).
            base.ControllerValueChanged(correctionType, propertyName);

            // Only a change of Type flips the derived flags, matched on the property's name as a
            // string; e.g. switching Type to Cylindrical makes IsCylindrical true and IsSpherical
            // false, and both are announced.
            if (correctionType == typeof(IVolumeAnamorphosisCorrection) && propertyName == "Type")
            {
                RaisePropertyChanged(() => IsCylindrical);
                RaisePropertyChanged(() => IsSpherical);
            }
        }
    }
}
