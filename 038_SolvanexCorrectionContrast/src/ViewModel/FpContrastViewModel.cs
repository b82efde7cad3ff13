using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Interfaces;

using GalaSoft.MvvmLight.Ioc;
using PostSharp.Patterns.Contracts;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Contrast.Feature;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Contrast.ViewModel
{
    /// <summary>
    /// Fine-contrast palette view model, visible only when the fine-contrast feature is activated.
    /// </summary>
    internal class FpContrastViewModel : CorrectionPaletteRestrictedViewModelBase<IFpContrastCorrection>
    {
        private readonly IFpContrastFeature fpContrastFeature;

        #region Constructors

        /// <summary>
        /// Parameterless constructor leaves the feature null, so UpdateRestriction would fail on
        /// this instance.
        /// </summary>
        public FpContrastViewModel()
            : base(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FpContrastViewModel class.
        /// </summary>
        public FpContrastViewModel(
            IActivationService activationService,
            IDispatcherHelper dispatcherHelper,
            [NotNull]IFpContrastFeature fpContrastFeature)
            : base(activationService, dispatcherHelper)
        {
            // Needed by UpdateRestriction to decide visibility.
            this.fpContrastFeature = fpContrastFeature;
        }

        #endregion Constructors

        #region properties

        public override bool Active
        {
            get
            {
                return Controller.GetValueOrDefault<IFpContrastCorrection, bool>(c => c.Active);
            }
            set
            {
                Controller.SetValue<IFpContrastCorrection>(c => c.Active, value, true);
            }
        }

        #region FineContrast

        public float FineContrast
        {
            get
            {
                return Controller.GetValueOrDefault<IFpContrastCorrection, float>(c => c.FineContrast);
            }
            set
            {
                Controller.SetValue<IFpContrastCorrection>(c => c.FineContrast, value, true);
            }
        }
        #endregion

        #region DefaultFineContrast

        /// <summary>
        /// Expose FineContrast lens defaut value
        /// </summary>
        public float DefaultFineContrast { get; private set; }

        /// <summary>
        /// Expose Default FineContrast lens min value
        /// </summary>
        public float MinFineContrast { get; private set; }

        /// <summary>
        /// Expose Default FineContrast lens max value
        /// </summary>
        public float MaxFineContrast { get; private set; }
        #endregion

        #region Highlights

        public float Highlights
        {
            get
            {
                return Controller.GetValueOrDefault<IFpContrastCorrection, float>(c => c.Highlights);
            }
            set
            {
                Controller.SetValue<IFpContrastCorrection>(c => c.Highlights, value, true);
            }

        }
        #endregion

        #region DefaultHighlights

        /// <summary>
        /// Expose Highlights lens defaut value
        /// </summary>
        public float DefaultHighlights { get; private set; }

        /// <summary>
        /// Expose Default Highlights lens min value
        /// </summary>
        public float MinHighlights { get; private set; }

        /// <summary>
        /// Expose Default Highlights lens max value
        /// </summary>
        public float MaxHighlights { get; private set; }
        #endregion

        #region Midtones

        public float Midtones
        {
            get
            {
                return Controller.GetValueOrDefault<IFpContrastCorrection, float>(c => c.Midtones);
            }
            set
            {
                Controller.SetValue<IFpContrastCorrection>(c => c.Midtones, value, true);
            }
        }

        #endregion

        #region DefaultMidtones

        /// <summary>
        /// Expose Midtones lens defaut value
        /// </summary>
        public float DefaultMidtones { get; private set; }

        /// <summary>
        /// Expose Default Midtones lens min value
        /// </summary>
        public float MinMidtones { get; private set; }

        /// <summary>
        /// Expose Default Midtones lens max value
        /// </summary>
        public float MaxMidtones { get; private set; }
        #endregion

        #region Shadows

        public float Shadows
        {
            get
            {
                return Controller.GetValueOrDefault<IFpContrastCorrection, float>(c => c.Shadows);
            }
            set
            {
                Controller.SetValue<IFpContrastCorrection>(c => c.Shadows, value, true);
            }
        }
        #endregion

        #region DefaultShadows

        /// <summary>
        /// Expose Shadows lens defaut value
        /// </summary>
        public float DefaultShadows { get; private set; }

        /// <summary>
        /// Expose Default Shadows lens min value
        /// </summary>
        public float MinShadows { get; private set; }

        /// <summary>
        /// Expose Default Shadows lens max value
        /// </summary>
        public float MaxShadows { get; private set; }
        #endregion

        #endregion properties

        #region Public Method

        /// <summary>
        /// Initialize the controller type specific
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController controller)
        {
            // The base call must come first so Controller is set before ranges are read from it.
            base.ControllerInitialized(controller);
            //init min/max value per controller
            InitMinMaxDefaultValue<float>(c => c.FineContrast, () => MinFineContrast, () => MaxFineContrast, () => DefaultFineContrast);
            InitMinMaxDefaultValue<float>(c => c.Highlights, () => MinHighlights, () => MaxHighlights, () => DefaultHighlights);
            InitMinMaxDefaultValue<float>(c => c.Midtones, () => MinMidtones, () => MaxMidtones, () => DefaultMidtones);
            InitMinMaxDefaultValue<float>(c => c.Shadows, () => MinShadows, () => MaxShadows, () => DefaultShadows);
        }

        #endregion Public Method
        /// <summary>
        /// Hides the section when fine contrast is not activated; the settings themselves are
        /// switched off by FpContrastValidator.
        /// </summary>
        protected override void UpdateRestriction()
        {
            IsVisible = fpContrastFeature.IsActivated;
        }
    }
}
