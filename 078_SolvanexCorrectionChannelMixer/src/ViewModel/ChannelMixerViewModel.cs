/*
 * Exposes the channel mixer settings to the palette for data binding. Each channel property reads
 * and writes straight through the settings controller, so the view model keeps no copy of the
 * values. Once a controller is attached, ControllerInitialized fills the per-channel Default, Min
 * and Max properties by reflection, using the defaults and range validators declared on
 * IChannelMixerCorrection. It raises change notifications so bound controls pick up the new
 * limits. UpdateRestriction shows the palette only while the feature is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.ChannelMixer.Feature;
using Solvanex.Correction.Common.ViewModel;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.Interfaces;

namespace Solvanex.Correction.ChannelMixer.ViewModel
{
    class ChannelMixerViewModel : CorrectionPaletteRestrictedViewModelBase<IChannelMixerCorrection>
    {
        private readonly IChannelMixerFeature feature;

        /// <summary>
        /// Passes null services to the base and leaves feature unassigned; only the internal
        /// constructor supplies real dependencies.
        /// </summary>
        public ChannelMixerViewModel()
            : base(null, null)
        {
        }

        internal ChannelMixerViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper,
                                    IChannelMixerFeature feature)
            : base(activationService, dispatcherHelper)
        {
            if (feature == null)
                throw new ArgumentNullException("feature");

            this.feature = feature;
        }

        #region Bindable properties

        #region Active

        /// <summary>
        /// Both accessors go through Controller, so changes land directly in the correction
        /// settings.
        /// </summary>
        public override bool Active
        {
            get { return Controller.GetValueOrDefault<IChannelMixerCorrection, bool>(c => c.Active); }

            set
            {
                Controller.SetValue<IChannelMixerCorrection>(c => c.Active, value);
            }
        }

        #endregion

        #region Red
        public float Red
        {
            get { return Controller.GetValueOrDefault<IChannelMixerCorrection, float>(c => c.Red); }

            set
            {
                Controller.SetValue<IChannelMixerCorrection>(c => c.Red, value);
            }
        }

        /// <summary>
        /// These auto-properties are written only by InitMinMaxDefault through reflection, and they
        /// hold 0 until it runs.
        /// </summary>
        public float DefaultRed { get; private set; }
        public float MinRed { get; private set; }
        public float MaxRed { get; private set; }
        #endregion
        #region Yellow
        public float Yellow
        {
            get { return Controller.GetValueOrDefault<IChannelMixerCorrection, float>(c => c.Yellow); }

            set
            {
                Controller.SetValue<IChannelMixerCorrection>(c => c.Yellow, value);
            }
        }

        public float DefaultYellow { get; private set; }
        public float MinYellow { get; private set; }
        public float MaxYellow { get; private set; }
        #endregion
        #region Green
        public float Green
        {
            get { return Controller.GetValueOrDefault<IChannelMixerCorrection, float>(c => c.Green); }

            set
            {
                Controller.SetValue<IChannelMixerCorrection>(c => c.Green, value);
            }
        }

        public float DefaultGreen { get; private set; }
        public float MinGreen { get; private set; }
        public float MaxGreen { get; private set; }
        #endregion
        #region Cyan
        public float Cyan
        {
            get { return Controller.GetValueOrDefault<IChannelMixerCorrection, float>(c => c.Cyan); }

            set
            {
                Controller.SetValue<IChannelMixerCorrection>(c => c.Cyan, value);
            }
        }

        public float DefaultCyan { get; private set; }
        public float MinCyan { get; private set; }
        public float MaxCyan { get; private set; }
        #endregion
        #region Blue
        public float Blue
        {
            get { return Controller.GetValueOrDefault<IChannelMixerCorrection, float>(c => c.Blue); }

            set
            {
                Controller.SetValue<IChannelMixerCorrection>(c => c.Blue, value);
            }
        }

        public float DefaultBlue { get; private set; }
        public float MinBlue { get; private set; }
        public float MaxBlue { get; private set; }
        #endregion
        #region Magenta
        public float Magenta
        {
            get { return Controller.GetValueOrDefault<IChannelMixerCorrection, float>(c => c.Magenta); }

            set
            {
                Controller.SetValue<IChannelMixerCorrection>(c => c.Magenta, value);
            }
        }

        public float DefaultMagenta { get; private set; }
        public float MinMagenta { get; private set; }
        public float MaxMagenta { get; private set; }
        #endregion


        #endregion

        /// <summary>
        /// The base call runs first, and InitMinMaxDefault then reads defaults and validators
        /// through Controller.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            InitMinMaxDefault();
        }

        /// <summary>
        /// IsVisible follows feature.IsActivated each time the base class re-evaluates the
        /// restriction.
        /// </summary>
        protected override void UpdateRestriction()
        {
            IsVisible = feature.IsActivated;
        }

        /// <summary>
        /// Fills Default, Min and Max for each channel by turning the property expression into a
        /// name and looking up the matching view-model property by convention.
        /// </summary>
        private void InitMinMaxDefault()
        {
            // The expressions are typed to object, so the float channel properties are boxed
            // inside them.
            List<Expression<Func<IChannelMixerCorrection, object>>> parameters = new List<Expression<Func<IChannelMixerCorrection, object>>>();
            parameters.Add(c => c.Red);
            parameters.Add(c => c.Yellow);
            parameters.Add(c => c.Green);
            parameters.Add(c => c.Cyan);
            parameters.Add(c => c.Blue);
            parameters.Add(c => c.Magenta);
            foreach (Expression<Func<IChannelMixerCorrection, object>> parameter in parameters)
            {
                string parameterName = parameter.GetPropertyNameFromExpression();
                // Relies on naming: "Default" + "Red" gives DefaultRed. A channel without matching
                // Default, Min and Max properties here would give a null PropertyInfo, and
                // SetValue would throw.
                PropertyInfo defaultProperty = GetType().GetProperty("Default" + parameterName);
                if (Controller.HasDefaultValue(parameter))
                {
                    // The default comes back as an object and is cast to float; for Red, the
                    // attribute value 0f gives DefaultRed = 0.
                    defaultProperty.SetValue(this, (float)Controller.GetDefaultValue(parameter), null);
                }
                else
                {
                    // With no declared default, the slider default falls back to 0.
                    defaultProperty.SetValue(this, 0F, null);
                }

                // The properties are auto-properties with no notification of their own, so a
                // change is raised explicitly for the bindings.
                RaisePropertyChanged(defaultProperty.Name);

                // Only a range validator supplies bounds; for Red, -100 and 100 become MinRed and
                // MaxRed. Without one, Min and Max keep their current values.
                IAppKitValueRangeValidator validator = Controller.GetValueValidator(parameter) as IAppKitValueRangeValidator;
                if (validator != null)
                {
                    PropertyInfo minProperty = GetType().GetProperty("Min" + parameterName);
                    minProperty.SetValue(this, validator.MinValue, null);
                    RaisePropertyChanged(minProperty.Name);

                    PropertyInfo maxProperty = GetType().GetProperty("Max" + parameterName);
                    maxProperty.SetValue(this, validator.MaxValue, null);
                    RaisePropertyChanged(maxProperty.Name);
                }
            }
        }
    }
}
