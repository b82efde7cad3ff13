using System;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Contrast.Feature;
using PelveNex.Common.MVVM.Validation.SecondCalculation;
using PelveNex.Common.MVVM.ViewModel;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Contrast.ViewModel
{
    /// <summary>
    /// FilmPack Contrast ViewModel
    /// </summary>
    public sealed class FpContrastViewModel : BaseCorrectionViewModel<IFpContrastCorrection>
    {
        //! Field to store if feature is unlocked
        private readonly IFpContrastFeature _fpContrastFeature;

        /// <summary>
        /// FilmPack Contrast constructor
        /// </summary>
        /// <param name="dispatcherHelper">Dispatheur to dispatch on main UI thread from worker thread</param>
        /// <param name="fpContrastFeature">FilmPack Contrast Feature</param>
        public FpContrastViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper,
                                   [NotNull] IFpContrastFeature fpContrastFeature)
            : base(activationService, dispatcherHelper)
        {
            // The explicit check keeps the null guard even where the contract attribute is not
            // enforced.
            if (fpContrastFeature == null) throw new ArgumentNullException("fpContrastFeature");
            _fpContrastFeature = fpContrastFeature;

            FilterInitializer.Register(Filter);
            RegisterProperty("Active", (vm) => vm.Active);
            // FineContrast, Highlights, Midtones and Shadows take an extra condition that reads
            // the feature at call time, so a change of edition applies without rebuilding the view
            // model.
            RegisterProperty("FineContrast", (vm) => vm.FineContrast, () => _fpContrastFeature.IsActivated);
            RegisterProperty("Highlights", (vm) => vm.Highlights, () => _fpContrastFeature.IsActivated);
            RegisterProperty("Midtones", (vm) => vm.Midtones, () => _fpContrastFeature.IsActivated);
            RegisterProperty("Shadows", (vm) => vm.Shadows, () => _fpContrastFeature.IsActivated);

            // This subscription lasts as long as the shared feature does, so each view model stays
            // reachable through it.
            _fpContrastFeature.IsActivatedChanged += OnIsActivatedChanged;
        }

        #region Settings

        private bool _active;

        /// <summary>
        /// Property representing the active state of the FilmPack Contrast.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    _active = value;
                    RaisePropertyChanged(() => this.Active);
                }
            }
        }

        /// <summary>
        /// The field names say local contrast, but these fields back the fine contrast properties.
        /// </summary>
        private float _localContrast;

        /// <summary>
        /// Public accessor to the main Fine Contrast value
        /// </summary>
        public float FineContrast
        {
            get { return _localContrast; }
            set
            {
                // Exact float comparison means that only a real change raises PropertyChanged, so
                // setting the same value again notifies nothing.
                if (_localContrast != value)
                {
                    _localContrast = value;
                    RaisePropertyChanged(() => this.FineContrast);
                }
            }
        }

        private float _localContrastHighlight;

        /// <summary>
        /// Public accessor to the main Highlights value
        /// </summary>
        public float Highlights
        {
            get { return _localContrastHighlight; }
            set
            {
                if (_localContrastHighlight != value)
                {
                    _localContrastHighlight = value;
                    RaisePropertyChanged(() => this.Highlights);
                }
            }
        }

        private float _localContrastMidtone;

        /// <summary>
        /// Public accessor to the main Midtones value
        /// </summary>
        public float Midtones
        {
            get { return _localContrastMidtone; }
            set
            {
                if (_localContrastMidtone != value)
                {
                    _localContrastMidtone = value;
                    RaisePropertyChanged(() => this.Midtones);
                }
            }
        }

        private float _localContrastLowlight;

        /// <summary>
        /// Public accessor to the main Shadows value
        /// </summary>
        public float Shadows
        {
            get { return _localContrastLowlight; }
            set
            {
                if (_localContrastLowlight != value)
                {
                    _localContrastLowlight = value;
                    RaisePropertyChanged(() => this.Shadows);
                }
            }
        }

        #endregion // Settings

        #region Not contexted settings

        #region feature

        /// <summary>
        /// Property that is related to the correction activation but is not contexted
        /// (at this time in any case)
        /// </summary>
        public bool IsFeatureActive
        {
            // When IsValid is false this reads false even if Active is true, so the stored flag
            // and the displayed state can differ.
            get { return IsValid && Active; }
            set
            {
                // While IsValid is false, setting this value does nothing, and the stored Active
                // flag keeps its old value.
                if (IsValid && Active != value)
                {
                    Active = (IsValid) && value;
                    RaisePropertyChanged(() => this.IsFeatureActive);
                }
            }
        }

        /// <summary>
        /// Property that provides access to the enabled state of the correction
        /// </summary>
        public bool IsFeatureEnabled
        {
            get
            {
                // The fine controls are enabled only when the view model is valid and the feature
                // reports a valid Pro edition.
                return IsValid && _fpContrastFeature.IsActivated;
            }
        }

        public IFpContrastFeature Feature
        {
            get
            {
                return _fpContrastFeature;
            }
        }

        /// <summary>
        /// Event handler for activation changed
        /// </summary>
        private void OnIsActivatedChanged()
        {
            // notify IsEnabled state
            RaisePropertyChanged(() => this.IsFeatureEnabled);

            // update active
            IsFeatureActive = this.IsFeatureEnabled;
        }

        #endregion feature

        #region Limit Settings Interval

        public const string CONTRAST_MICROCONTRAST_RANGE_ERROR = "CONTRAST_MICROCONTRAST_RANGE_ERROR";
        public const string HIGHLIGHTS_MIDTONES_SHADOWS_RANGE_ERROR = "HIGHLIGHTS_MIDTONES_SHADOWS_RANGE_ERROR";

        #endregion Limit Settings Interval

        #endregion

        #region Validation

        /// <summary>
        /// Method checking if the FilmPack Contrast window has an error. Here you can find all the rules related to the
        /// FilmPack Contrast
        /// </summary>
        protected override void RegisterValidationRules()
        {
            // The check reads its allowed range from the attributes on the matching correction
            // property, so the limits live in one place, the interface.
            _validator.Register(CONTRAST_MICROCONTRAST_RANGE_ERROR,
                                 () => new FloatValueRangeCheck(FineContrast, _correction.PropertyInfo<float>("FineContrast")),
                                 (VALPropertyInterval contrast) => new[] { contrast });

            // All three checks share one error key, so a value out of range in any of them reports
            // the same error. The lambda parameter names do not match the properties checked, but
            // their order is Highlights, Midtones, then Shadows.
            _validator.Register(HIGHLIGHTS_MIDTONES_SHADOWS_RANGE_ERROR,
                                 () => new FloatValueRangeCheck(Highlights, _correction.PropertyInfo<float>("Highlights")),
                                 () => new FloatValueRangeCheck(Midtones, _correction.PropertyInfo<float>("Midtones")),
                                 () => new FloatValueRangeCheck(Shadows, _correction.PropertyInfo<float>("Shadows")),
                                 (VALPropertyInterval contrast, VALPropertyInterval microContrast, VALPropertyInterval highlights) => new[] { contrast, microContrast, highlights });
        }
        #endregion
    }
}
