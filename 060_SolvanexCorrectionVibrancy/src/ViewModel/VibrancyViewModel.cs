using System.Collections.Generic;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Vibrancy.ViewModel
{
    /// <summary>
    /// Correction view model linked to the palette, this will be the DataContext of the palette
    /// </summary>
    class VibrancyViewModel : CorrectionPaletteViewModelBase<IVibrancyCorrection>
    {
        #region interface implementation

        /// <summary>
        /// Active interface implementation
        /// </summary>
        public override bool Active
        {
            get
            {
                return Controller.GetValueOrDefault<IVibrancyCorrection, bool>(c => c.Active);
            }
            set
            {
                Controller.SetValue<IVibrancyCorrection>(c => c.Active, value);
            }
        }
        /// <summary>
        /// Vibrancy Intensity interface implementation
        /// </summary>
        public float Intensity
        {
            get
            {
                return Controller.GetValueOrDefault<IVibrancyCorrection, float>(c => c.Intensity);
            }
            set
            {
                Controller.SetValue<IVibrancyCorrection>(c => c.Intensity, value);
            }
        }

        #endregion

        /// <summary>
        /// The default value of Intensity
        /// </summary>
        public float DefaultIntensity { get; private set; }
        /// <summary>
        /// The Min value of Intensity
        /// </summary>
        public float MinIntensity { get; private set; }
        /// <summary>
        /// The Max value of Intensity
        /// </summary>
        public float MaxIntensity { get; private set; }

        /// <summary>
        /// Overriden in a way we can instantiate default min and max
        /// </summary>
        /// <param name="newController"></param>
        public override void ControllerInitialized(LandeZa.OpticsPro.Interfaces.ICorrectionSettingsController newController)
        {
            // The base call comes first because the limits are read through the Controller it
            // receives.
            base.ControllerInitialized(newController);

            InitMinMaxDefault();
        }

        /// <summary>
        /// Instantiate default min and max value according to the appkit file
        /// </summary>
        private void InitMinMaxDefault()
        {
            #region DefaultValue and Lists

            // Without a default in the settings, the slider default falls back to 0, which matches
            // the interface attribute.
            if (Controller.HasDefaultValue<IVibrancyCorrection>(c => c.Intensity))
            {
                DefaultIntensity = (float)Controller.GetDefaultValue<IVibrancyCorrection>(c => c.Intensity);
            }
            else
            {
                DefaultIntensity = 0f;
            }
            #endregion

            #region Min and max Value

            // Only a range validator gives limits; with any other validator or none, Min and Max
            // stay at 0.
            IAppKitValueRangeValidator SharpnessValueValidator = Controller.GetValueValidator<IVibrancyCorrection>(c => c.Intensity) as IAppKitValueRangeValidator;
            if (SharpnessValueValidator != null)
            {
                // The interface declares the range as -100 to 100, so these become -100 and 100
                // unless the settings change them.
                MinIntensity = (float)SharpnessValueValidator.MinValue;
                MaxIntensity = (float)SharpnessValueValidator.MaxValue;
            }
            #endregion

            // The three values are set with a private setter and no notification, so the palette
            // only sees them after these raises.
            RaisePropertyChanged(() => DefaultIntensity);
            RaisePropertyChanged(() => MinIntensity);
            RaisePropertyChanged(() => MaxIntensity);
        }
    }
}
