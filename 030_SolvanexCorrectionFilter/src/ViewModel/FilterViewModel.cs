/*
 * Backs the filter palette. Each bound property reads or writes one IFilterCorrection setting
 * through the Controller, and each setter then calls SetAllpresetParameters. Once the base class
 * supplies a controller, ControllerInitialized loads the intensity default and range from the
 * setting's metadata. It then builds the list of filters that the color filter restriction allows.
 * Visibility follows the feature's activation state, while the restriction only narrows the filter
 * choices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using Solvanex.Correction.Filter.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZaActivation;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Interfaces;
using GalaSoft.MvvmLight;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Filter.ViewModel
{
    internal class FilterViewModel : CorrectionPaletteRestrictedViewModelBase<IFilterCorrection>
    {
        /// <summary>
        /// Filled by InitFilters and returned as is by AvailableFilters. It stays empty until a
        /// controller is initialized.
        /// </summary>
        private readonly List<ColorModeFilter> availableFilters = new List<ColorModeFilter>();
        private readonly IFilterFeature feature;
        private readonly IColorFilterRestriction colorFilterRestriction;

        #region Constructors

        /// <summary>
        /// Passes null services to the base class and skips the null checks, so feature and
        /// colorFilterRestriction stay null on this instance.
        /// </summary>
        public FilterViewModel() :
            base(null, null)
        {
        }

        internal FilterViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper, IFilterFeature feature, IColorFilterRestriction colorFilterRestriction) :
            base(activationService, dispatcherHelper)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (colorFilterRestriction == null)
            {
                throw new ArgumentNullException("colorFilterRestriction");
            }

            this.feature = feature;
            this.colorFilterRestriction = colorFilterRestriction;
        }

        #endregion Constructors

        #region Implementation of CorrectionPaletteViewModelBase

        /// <summary>
        /// The base call must come first because the two Init steps read metadata and values
        /// through Controller.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            InitMinMaxDefault();
            InitFilters();
        }

        public override bool Active
        {
            get
            {
                return Controller.GetValueOrDefault<IFilterCorrection, bool>(c => c.Active);
            }
            set
            {
                // The getter falls back to the setting's default, false, when no value is stored.
                Controller.SetValue<IFilterCorrection>(c => c.Active, value, true);
                SetAllpresetParameters();
            }
        }

        #endregion Implementation of CorrectionPaletteViewModelBase

        /// <summary>
        /// Only the feature's activation hides or shows the palette. The restriction of individual
        /// filters is applied in InitFilters instead.
        /// </summary>
        protected override void UpdateRestriction()
        {
            IsVisible = feature.IsActivated;
        }

        #region Properties

        #region Filter

        public IEnumerable<ColorModeFilter> AvailableFilters
        {
            get
            {
                return availableFilters;
            }
        }

        public ColorModeFilter Filter
        {
            get
            {
                // Without a stored value this yields the declared default, CoolTone.
                return Controller.GetValueOrDefault<IFilterCorrection, ColorModeFilter>(c => c.Filter);
            }
            set
            {
                Controller.SetValue<IFilterCorrection>(c => c.Filter, value, true);
                SetAllpresetParameters();
            }
        }

        #endregion Filter

        #region FilterIntensity

        /// <summary>
        /// These three values are set only in InitMinMaxDefaultItensity, from the setting's
        /// metadata.
        /// </summary>
        public float DefaultFilterIntensity { get; private set; }

        public float MinFilterIntensity { get; private set; }

        public float MaxFilterIntensity { get; private set; }

        public float FilterIntensity
        {
            get
            {
                return Controller.GetValueOrDefault<IFilterCorrection, float>(c => c.FilterIntensity);
            }
            set
            {
                Controller.SetValue<IFilterCorrection>(c => c.FilterIntensity, value, true);
                SetAllpresetParameters();
            }
        }

        #endregion FilterIntensity

        #endregion Properties

        #region Methods

        #region Filters

        private void InitMinMaxDefault()
        {
            InitMinMaxDefaultItensity();
        }

        #region FilterIntensity

        private void InitMinMaxDefaultItensity()
        {
            // With the metadata on IFilterCorrection this gives 100. A setting with no default
            // leaves the palette default at 0.
            if (Controller.HasDefaultValue<IFilterCorrection>(c => c.FilterIntensity))
            {
                DefaultFilterIntensity = (float)Controller.GetDefaultValue<IFilterCorrection>(c => c.FilterIntensity);
            }
            else
            {
                DefaultFilterIntensity = 0;
            }

            // Gives Min 0 and Max 200 for the declared FloatValueRangeValidator. If the validator
            // is missing or not a range validator, Min and Max keep their earlier values, which
            // are 0 on first use.
            var validator = Controller.GetValueValidator<IFilterCorrection>(c => c.FilterIntensity) as IAppKitValueRangeValidator;
            if (validator != null)
            {
                MinFilterIntensity = (float)validator.MinValue;
                MaxFilterIntensity = (float)validator.MaxValue;
            }

            // The setters are private and make no notification themselves, so these calls are what
            // refresh any bindings on the three values.
            RaisePropertyChanged(() => DefaultFilterIntensity);
            RaisePropertyChanged(() => MinFilterIntensity);
            RaisePropertyChanged(() => MaxFilterIntensity);
        }

        #endregion FilterIntensity

        #endregion Filters

        /// <summary>
        /// Clearing first lets the list be rebuilt on every controller initialization without
        /// duplicates. Filters are visited in enum value order, and a filter is kept when its
        /// AppKitEnum key is in AllowedFilters. For example, allowed keys "Red" and "Blue" give the
        /// list Blue, Red, because Blue is 4 and Red is 15.
        /// </summary>
        private void InitFilters()
        {
            availableFilters.Clear();

            foreach (var filter in Enum.GetValues(typeof(ColorModeFilter)))
            {
                var value = AppKitEnumAttribute.GetValue((Enum)filter);

                if (colorFilterRestriction.AllowedFilters.Contains(value))
                {
                    availableFilters.Add((ColorModeFilter)filter);
                }
            }
        }

        /// <summary>
        /// Does nothing outside preset editing. In a preset it writes all three current values
        /// inside one controller transaction, so changing any single setting also writes the other
        /// two into the preset.
        /// </summary>
        private void SetAllpresetParameters()
        {
            if (IsPresetEdition)
            {
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IFilterCorrection>(c => c.Active, Active, true);
                    Controller.SetValue<IFilterCorrection>(c => c.Filter, Filter, true);
                    Controller.SetValue<IFilterCorrection>(c => c.FilterIntensity, FilterIntensity, true);
                }
            }
        }

        #endregion Methods
    }
}
