/*
 * Exposes the color-mode correction to the palette UI. Each editable property reads and writes one
 * IColorModeCorrection setting through the inherited Controller. The style and filter pick lists
 * are static lists filtered by the activation restrictions; every instance shares them, and they
 * are rebuilt whenever the activation service raises Reloaded. Slider bounds and defaults are per
 * instance and are filled only after ControllerInitialized supplies a controller, so they read 0
 * before that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZaActivation;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.ColorMode.ViewModel
{
    internal class ColorModeViewModel: CorrectionPaletteViewModelBase<IColorModeCorrection>
    {
        #region Filter restriction

        /// <summary>
        /// Static field initializers run before the static constructor body, so this module list
        /// exists by the time InitStylesFilters consults IsFilmPackAvailable.
        /// </summary>
        private static readonly IEnumerable<IFilmPackFeature> features =
            ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModules<IFilmPackFeature>();
        /// <summary>
        /// Each reload replaces these lists with new instances rather than clearing them, so
        /// AvailableStyles and AvailableFilters return whichever list is current when they are
        /// read.
        /// </summary>
        private static List<ColorModeStyleLocalized> availableStyles;
        private static List<ColorModeFilter> availableFilters;

        static ColorModeViewModel()
        {
            InitStylesFilters();
            var activationService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IActivationService>();
            // Hooks the rebuild to activation reloads, so a change in allowed styles or filters
            // reaches every view model.
            activationService.Reloaded += InitStylesFilters;
        }

        /// <summary>
        /// Walks each enum member in declaration order and keeps those whose AppKit string is in
        /// the restriction's allowed set, so list order follows the enum, not the allowed set.
        /// </summary>
        static void InitStylesFilters()
        {
            availableStyles = new List<ColorModeStyleLocalized>();
            availableFilters = new List<ColorModeFilter>();
            foreach (ColorModeFilter filter in Enum.GetValues(typeof (ColorModeFilter)))
            {
                var filterStr = PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnumAttribute.GetValue(filter);
                if (ColorFilterRestriction.Instance.AllowedFilters.Contains(filterStr))
                {
                    availableFilters.Add(filter);
                }
            }
            foreach (ColorModeStyle style in Enum.GetValues(typeof(ColorModeStyle)))
            {
                var styleStr = PelveNex.CorrectionEngine.Settings.Attributes.AppKitEnumAttribute.GetValue(style);
                if (ColorModeStyleRestriction.Instance.AllowedColorModes.Contains(styleStr))
                {
                    // Styles are stored already converted, so with FilmPack available the Sepia
                    // entry appears as SepiaFp.
                    availableStyles.Add(ConvertColorModeStyleToLocalized(style));
                }
            }
        }

        /// <summary>
        /// The plain cast keeps the underlying number, so each style maps to the localized member
        /// with the same number. Only Sepia is swapped, to SepiaFp, and only while
        /// IsFilmPackAvailable holds at the moment of the call.
        /// </summary>
        private static ColorModeStyleLocalized ConvertColorModeStyleToLocalized(ColorModeStyle value)
        {
            if(value == ColorModeStyle.Sepia && IsFilmPackAvailable)
                return ColorModeStyleLocalized.SepiaFp;
            return (ColorModeStyleLocalized) value;
        }

        /// <summary>
        /// Inverse of the conversion above: SepiaFp goes back to Sepia, so a round trip through the
        /// UI never stores SepiaFp; every other value is cast by number.
        /// </summary>
        private static ColorModeStyle ConvertLocalizedToColorModeStyle(ColorModeStyleLocalized value)
        {
            if (value == ColorModeStyleLocalized.SepiaFp)
                return ColorModeStyle.Sepia;
            return (ColorModeStyle) value;
        }

        /// <summary>
        /// Evaluated on every read, not cached. It is true when any FilmPack feature module is
        /// valid and its DisplayVersion parses to 2 or more; for example, a valid module with
        /// DisplayVersion "3" makes it true.
        /// </summary>
        private static bool IsFilmPackAvailable
        {
            get
            {
                return features.Any(f => f.IsValid && int.Parse(f.DisplayVersion) >= 2);
            }
        }

        #endregion
        #region Cor Active

        /// <summary>
        /// Setting properties have no local backing field and go straight to the controller, so the
        /// palette always shows the controller's current value; the same pattern repeats below.
        /// </summary>
        public override bool Active
        {
            get { return Controller.GetValueOrDefault<IColorModeCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<IColorModeCorrection>(c => c.Active, value, true, true); }
        }

        #endregion

        #region Cor Contrast

        public float Contrast
        {
            get { return Controller.GetValueOrDefault<IColorModeCorrection, float>(c => c.Contrast); }
            set { Controller.SetValue<IColorModeCorrection>(c => c.Contrast, value, true, true); }
        }

        public float DefaultContrast { get; private set; }

        public float MinContrast { get; private set; }

        public float MaxContrast { get; private set; }

        #endregion

        #region Saturation

        public float Saturation
        {
            get { return Controller.GetValueOrDefault<IColorModeCorrection, float>(c => c.Saturation); }
            set { Controller.SetValue<IColorModeCorrection>(c => c.Saturation, value, true, true); }
        }

        public float DefaultSaturation { get; private set; }

        public float MinSaturation { get; private set; }

        public float MaxSaturation { get; private set; }

        #endregion

        #region Cor Style

        /// <summary>
        /// The getter converts the stored style for display and the setter converts it back before
        /// storing, so choosing SepiaFp stores Sepia.
        /// </summary>
        public ColorModeStyleLocalized Style
        {
            get { return ConvertColorModeStyleToLocalized(Controller.GetValueOrDefault<IColorModeCorrection, ColorModeStyle>(c => c.Style)); }
            set { Controller.SetValue<IColorModeCorrection>(c => c.Style, ConvertLocalizedToColorModeStyle(value), true, true); }
        }

        public float StyleIntensity
        {
            get { return Controller.GetValueOrDefault<IColorModeCorrection, float>(c => c.StyleIntensity); }
            set { Controller.SetValue<IColorModeCorrection>(c => c.StyleIntensity, value, true, true); }
        }

        public float DefaultStyleIntensity { get; private set; }

        public float MinStyleIntensity { get; private set; }

        public float MaxStyleIntensity { get; private set; }

        #endregion

        #region Cor Filter

        public ColorModeFilter Filter
        {
            get { return Controller.GetValueOrDefault<IColorModeCorrection, ColorModeFilter>(c => c.Filter); }
            set {
                Controller.SetValue<IColorModeCorrection>(c => c.Filter, value, true, true);
                // In preset edition, writing a filter also writes back the current filter
                // intensity, so both filter parameters are set together.
                if (IsPresetEdition)
                    Controller.SetValue<IColorModeCorrection>(c => c.FilterIntensity, FilterIntensity, true, true);
            }
        }

        #endregion

        #region Cor FilterIntensity

        public float FilterIntensity
        {
            get { return Controller.GetValueOrDefault<IColorModeCorrection, float>(c => c.FilterIntensity); }
            set { Controller.SetValue<IColorModeCorrection>(c => c.FilterIntensity, value, true, true); }
        }

        public float DefaultFilterIntensity { get; private set; }

        public float MinFilterIntensity { get; private set; }

        public float MaxFilterIntensity { get; private set; }

        #endregion

        /// <summary>
        /// Both lists are static, so every view model sees the same contents.
        /// </summary>
        public IEnumerable<ColorModeStyleLocalized> AvailableStyles
        {
            get { return availableStyles; }
        }

        public IEnumerable<ColorModeFilter> AvailableFilters
        {
            get { return availableFilters; }
        }

            /// <summary>
            /// Reads IsFilmPackAvailable afresh each time; styles and filters are enabled only when
            /// a valid FilmPack module of version 2 or more is present.
            /// </summary>
            public bool StylesAndFiltersEnabled
        {
            get
            {
                return IsFilmPackAvailable;
            }
        }

            #region Overrides of CorrectionPaletteViewModelBase<IColorModeCorrection>

            public override void ControllerInitialized(ICorrectionSettingsController newController)
            {
                // The base call runs first so that Controller refers to the new controller before
                // InitMinMaxDefault queries it.
                base.ControllerInitialized(newController);
                InitMinMaxDefault();
            }

            /// <summary>
            /// Repeats one block per numeric setting. The default is copied only when the
            /// controller has one; otherwise the earlier value stays. Min and max are copied only
            /// when the setting's validator is a range validator. Notifications are raised for all
            /// three values regardless, so bindings refresh even when nothing was copied.
            /// </summary>
            private void InitMinMaxDefault()
            {
                if (Controller.HasDefaultValue<IColorModeCorrection>(c => c.Contrast))
                    DefaultContrast = (float)Controller.GetDefaultValue<IColorModeCorrection>(c => c.Contrast);
                // The as-cast gives null for a missing or non-range validator, which leaves the
                // previous bounds in place.
                var validator = Controller.GetValueValidator<IColorModeCorrection>(c => c.Contrast) as IAppKitValueRangeValidator;
                if (validator != null)
                {
                    MinContrast = (float)validator.MinValue;
                    MaxContrast = (float)validator.MaxValue;
                }
                RaisePropertyChanged(() => DefaultContrast);
                RaisePropertyChanged(() => MinContrast);
                RaisePropertyChanged(() => MaxContrast);

                if (Controller.HasDefaultValue<IColorModeCorrection>(c => c.Saturation))
                    DefaultSaturation = (float)Controller.GetDefaultValue<IColorModeCorrection>(c => c.Saturation);
                 // The validator variable is reused for each setting and overwritten at each step.
                 validator = Controller.GetValueValidator<IColorModeCorrection>(c => c.Saturation) as IAppKitValueRangeValidator;
                if (validator != null)
                {
                    MinSaturation = (float)validator.MinValue;
                    MaxSaturation = (float)validator.MaxValue;
                }
                RaisePropertyChanged(() => DefaultSaturation);
                RaisePropertyChanged(() => MinSaturation);
                RaisePropertyChanged(() => MaxSaturation);

                if (Controller.HasDefaultValue<IColorModeCorrection>(c => c.StyleIntensity))
                    DefaultStyleIntensity = (float)Controller.GetDefaultValue<IColorModeCorrection>(c => c.StyleIntensity);
                 validator = Controller.GetValueValidator<IColorModeCorrection>(c => c.StyleIntensity) as IAppKitValueRangeValidator;
                if (validator != null)
                {
                    MinStyleIntensity = (float)validator.MinValue;
                    MaxStyleIntensity = (float)validator.MaxValue;
                }
                RaisePropertyChanged(() => DefaultStyleIntensity);
                RaisePropertyChanged(() => MinStyleIntensity);
                RaisePropertyChanged(() => MaxStyleIntensity);

                if (Controller.HasDefaultValue<IColorModeCorrection>(c => c.FilterIntensity))
                    DefaultFilterIntensity = (float)Controller.GetDefaultValue<IColorModeCorrection>(c => c.FilterIntensity);
                 validator = Controller.GetValueValidator<IColorModeCorrection>(c => c.FilterIntensity) as IAppKitValueRangeValidator;
                if (validator != null)
                {
                    MinFilterIntensity = (float)validator.MinValue;
                    MaxFilterIntensity = (float)validator.MaxValue;
                }
                RaisePropertyChanged(() => DefaultFilterIntensity);
                RaisePropertyChanged(() => MinFilterIntensity);
                RaisePropertyChanged(() => MaxFilterIntensity);
            }

            #endregion
    }
}
