/*
 * Presents the toning correction in a palette. ToningViewModel wraps the controller's
 * IToningCorrection values as bindable properties and translates between stored ColorToning values
 * and the ColorToningLocalized values shown in the lists. It also builds sorted style choices,
 * each with a preview brush. When split toning is not activated, a stored Split mode is shown as
 * Single, and editing a single-toning value first writes Single back. While a preset is being
 * edited, every setter except ToningMode rewrites all parameters inside one controller
 * transaction. ColorToningLocalizedComparer orders the styles, and ToningStyleViewModel pairs a
 * style with its brush and border width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Toning.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZaActivation;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Constraints;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Interfaces;
using PelveNex.LocalizationHelpers;
using PelveNex.DataBinding.Extensions;
using System.Windows.Media.Imaging;

namespace Solvanex.Correction.Toning.ViewModel
{
    internal class ToningViewModel : CorrectionPaletteRestrictedViewModelBase<IToningCorrection>
    {
        #region Fields

        /// <summary>
        /// Holds one preview brush per style and is filled once by the static constructor. Styles
        /// missing from it get a transparent brush in initializeTonings.
        /// </summary>
        static readonly IDictionary<ColorToning, Brush> ToningBrushes;
        static readonly ColorToningLocalizedComparer ColorToningComparer = new ColorToningLocalizedComparer();

        readonly IToningFeature feature;
        readonly ISplitToningFeature splitToningFeature;
        readonly IColorModeStyleRestriction colorModeStyleRestriction;

        #endregion

        #region ctor

        static ToningViewModel()
        {
            // The dictionary must exist before InitializeToningBrushes, because that method adds
            // to it directly.
            ToningBrushes = new Dictionary<ColorToning, Brush>();
            InitializeToningBrushes();
        }

        // Used for design time only.
        public ToningViewModel() : base(null, null) { }

        /// <summary>
        /// Null dependencies are rejected. Both lists start empty and are filled only when
        /// UpdateRestriction runs, so until then Toning, HighToning and LowToning return null.
        /// </summary>
        internal ToningViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper,
            IToningFeature feature, ISplitToningFeature splitToningFeature, IColorModeStyleRestriction colorModeStyleRestriction)
            : base(activationService, dispatcherHelper)
        {
            if (feature == null)
                throw new ArgumentNullException("feature");

            if (splitToningFeature == null)
                throw new ArgumentNullException("splitToningFeature");

            if (colorModeStyleRestriction == null)
                throw new ArgumentNullException("colorModeStyleRestriction");
            
            this.feature = feature;
            this.splitToningFeature = splitToningFeature;
            this.colorModeStyleRestriction = colorModeStyleRestriction;

            SingleTonings = Enumerable.Empty<ToningStyleViewModel>();
            SplitTonings = Enumerable.Empty<ToningStyleViewModel>();

        }
        #endregion

        #region Palette

        public override Boolean Active
        {
            get { return Controller.GetValueOrDefault<IToningCorrection, Boolean>(c => c.Active); }
            set
            {
                // The value is written first, and then all values are mirrored into the preset if
                // one is being edited.
                Controller.SetValue<IToningCorrection>(c => c.Active, value);
                SetAllPresetParameters();
            }
        }

        public ToningMode ToningMode
        {
            get
            {
                // Without the split feature, a stored Split mode is reported as Single. The stored
                // value stays Split until a single-toning setter or the validator changes it.
                return emulateSingleToning() ? ToningMode.Single : Controller.GetValueOrDefault<IToningCorrection, ToningMode>(c => c.ToningMode);
            }
            set
            {
                Controller.SetValue<IToningCorrection>(c => c.ToningMode, value);
            }
        }

        #endregion

        #region Single Toning

        /// <summary>
        /// This is read live from the feature, but bindings only learn of a change when
        /// UpdateRestriction raises its notification.
        /// </summary>
        public Boolean IsSplitToningAvailable { get { return splitToningFeature.IsActivated; } }
        public IEnumerable<ToningStyleViewModel> SingleTonings { get; private set; }

        public ToningStyleViewModel Toning
        {
            // Returns null if the stored style has no entry in SingleTonings, for example when the
            // restriction excludes it.
            get { return GetSingleToningStyleViewModel(Controller.GetValueOrDefault<IToningCorrection, ColorToning>(c => c.Toning)); }
            set
            {
                // If Single is only being displayed, it is stored for real before the
                // single-toning value is written, so the edit lands in the mode the user sees.
                resetToSingleToningIfNeeded();
                // A SepiaFp selection is stored back as Sepia.
                Controller.SetValue<IToningCorrection>(c => c.Toning, ConvertLocalizedToColorModeStyle(value.Toning));
                SetAllPresetParameters();
            }
        }

        public Single ToningIntensity
        {
            get { return Controller.GetValueOrDefault<IToningCorrection, Single>(c => c.ToningIntensity); }
            set
            {
                resetToSingleToningIfNeeded();
                Controller.SetValue<IToningCorrection>(c => c.ToningIntensity, value);
                SetAllPresetParameters();
            }
        }

        /// <summary>
        /// These bounds are filled from the correction's settings by initMinMaxDefault once a
        /// controller is initialized.
        /// </summary>
        public Single DefaultToningIntensity { get; private set; }
        public Single MinToningIntensity { get; private set; }
        public Single MaxToningIntensity { get; private set; }

        #endregion

        #region Split Toning

        public IEnumerable<ToningStyleViewModel> SplitTonings { get; private set; }

        #region High
        #region High Toning

        public ToningStyleViewModel HighToning
        {
            get { return GetSplitToningStyleViewModel(Controller.GetValueOrDefault<IToningCorrection, ColorToning>(c => c.HighlightToning)); }
            set
            {
                // Unlike the single-toning setters, this setter does no mode reset before writing.
                Controller.SetValue<IToningCorrection>(c => c.HighlightToning, ConvertLocalizedToColorModeStyle(value.Toning));
                SetAllPresetParameters();
            }
        }

        public Single HighToningIntensity
        {
            get { return Controller.GetValueOrDefault<IToningCorrection, Single>(c => c.HighlightToningIntensity); }
            set
            {
                Controller.SetValue<IToningCorrection>(c => c.HighlightToningIntensity, value);
                SetAllPresetParameters();
            }
        }

        public Single DefaultHighToningIntensity { get; private set; }
        public Single MinHighToningIntensity { get; private set; }
        public Single MaxHighToningIntensity { get; private set; }

        #endregion

        public Single HighlighsLowlightsSeparation
        {
            get { return Controller.GetValueOrDefault<IToningCorrection, Single>(c => c.HighlighsLowlightsSeparation); }
            set
            {
                Controller.SetValue<IToningCorrection>(c => c.HighlighsLowlightsSeparation, value);
                SetAllPresetParameters();
            }
        }

        public Single DefaultHighlighsLowlightsSeparation { get; private set; }
        public Single MinHighlighsLowlightsSeparation { get; private set; }
        public Single MaxHighlighsLowlightsSeparation { get; private set; }
        #endregion

        #region Low
        #region Low Toning

        public ToningStyleViewModel LowToning
        {
            get { return GetSplitToningStyleViewModel(Controller.GetValueOrDefault<IToningCorrection, ColorToning>(c => c.LowlightToning)); }
            set
            {
                Controller.SetValue<IToningCorrection>(c => c.LowlightToning, ConvertLocalizedToColorModeStyle(value.Toning));
                SetAllPresetParameters();
            }
        }

        public Single LowToningIntensity
        {
            get { return Controller.GetValueOrDefault<IToningCorrection, Single>(c => c.LowlightToningIntensity); }
            set
            {
                Controller.SetValue<IToningCorrection>(c => c.LowlightToningIntensity, value);
                SetAllPresetParameters();
            }
        }

        public Single DefaultLowToningIntensity { get; private set; }
        public Single MinLowToningIntensity { get; private set; }
        public Single MaxLowToningIntensity { get; private set; }

        #endregion
        #endregion

        #endregion

        #region Controller         

        public override void ControllerInitialized(LandeZa.OpticsPro.Interfaces.ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            // Bounds and defaults are read through the controller, so they are loaded only after
            // the base class has taken the new controller.
            initMinMaxDefault();
        }

        protected override void ControllerValueChanged(Type correctionType, String propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            // Compares the changed correction property name with each mapped name and re-raises it
            // under the view model property bound to it. For example, a HighlightToning change
            // raises HighToning. Beyond whatever the base class raises, this method forwards only
            // these five names.
            if (PropertyChangedExtension.GetPropertyNameFromExpression<IToningCorrection>(c => c.Toning) == propertyName)
                RaisePropertyChanged(() => Toning);

            if (PropertyChangedExtension.GetPropertyNameFromExpression<IToningCorrection>(c => c.HighlightToning) == propertyName)
                RaisePropertyChanged(() => HighToning);

            if (PropertyChangedExtension.GetPropertyNameFromExpression<IToningCorrection>(c => c.HighlightToningIntensity) == propertyName)
                RaisePropertyChanged(() => HighToningIntensity);

            if (PropertyChangedExtension.GetPropertyNameFromExpression<IToningCorrection>(c => c.LowlightToning) == propertyName)
                RaisePropertyChanged(() => LowToning);

            if (PropertyChangedExtension.GetPropertyNameFromExpression<IToningCorrection>(c => c.LowlightToningIntensity) == propertyName)
                RaisePropertyChanged(() => LowToningIntensity);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sepia appears as SepiaFp when the toning feature is activated. Every other value is cast
        /// by its number, so the two enums must share numeric values for all members they have in
        /// common.
        /// </summary>
        internal ColorToningLocalized ConvertColorModeStyleToLocalized(ColorToning value)
        {
            if (value == ColorToning.Sepia && feature.IsActivated)
                return ColorToningLocalized.SepiaFp;

            return (ColorToningLocalized)value;
        }

        /// <summary>
        /// This is the inverse of ConvertColorModeStyleToLocalized: SepiaFp maps back to Sepia, and
        /// every other value is cast by its number.
        /// </summary>
        internal ColorToning ConvertLocalizedToColorModeStyle(ColorToningLocalized value)
        {
            if (value == ColorToningLocalized.SepiaFp)
                return ColorToning.Sepia;

            return (ColorToning)value;
        }

        /// <summary>
        /// True only when split toning is unavailable and the stored mode is Split. With the
        /// feature off and Split stored, it returns true. With the feature on, it returns false
        /// whatever is stored.
        /// </summary>
        Boolean emulateSingleToning()
        {
            if (IsSplitToningAvailable)
                return false;

            return Controller.GetValueOrDefault<IToningCorrection, ToningMode>(c => c.ToningMode) == ToningMode.Split;
        }

        /// <summary>
        /// Rebuilds both style lists from the current restriction, then notifies every property
        /// that depends on them, covering both the lists and the three selections.
        /// </summary>
        protected override void UpdateRestriction()
        {
            initializeTonings();
            RaisePropertyChanged(() => Toning);
            RaisePropertyChanged(() => SingleTonings);
            RaisePropertyChanged(() => HighToning);
            RaisePropertyChanged(() => LowToning);
            RaisePropertyChanged(() => SplitTonings);
            RaisePropertyChanged(() => IsSplitToningAvailable);
        }

        void initMinMaxDefault()
        {
            // Each call links a correction property to the Min, Max and Default properties that
            // the view binds to for the same slider.
            InitMinMaxDefaultValue<Single>(x => x.ToningIntensity, () => MinToningIntensity, () => MaxToningIntensity, () => DefaultToningIntensity);
            InitMinMaxDefaultValue<Single>(x => x.HighlighsLowlightsSeparation, () => MinHighlighsLowlightsSeparation, () => MaxHighlighsLowlightsSeparation, () => DefaultHighlighsLowlightsSeparation);
            InitMinMaxDefaultValue<Single>(x => x.HighlightToningIntensity, () => MinHighToningIntensity, () => MaxHighToningIntensity, () => DefaultHighToningIntensity);
            InitMinMaxDefaultValue<Single>(x => x.LowlightToningIntensity, () => MinLowToningIntensity, () => MaxLowToningIntensity, () => DefaultLowToningIntensity);
        }

        ToningStyleViewModel GetSingleToningStyleViewModel(ColorToning toning)
        {
            // The value is converted to the displayed enum first, so a stored Sepia matches the
            // SepiaFp entry when the toning feature is active. SingleOrDefault returns null when
            // nothing matches and throws if two entries match.
            var localizedToning = ConvertColorModeStyleToLocalized(toning);
            return SingleTonings.SingleOrDefault(x => x.Toning == localizedToning);
        }

        ToningStyleViewModel GetSplitToningStyleViewModel(ColorToning toning)
        {
            var localizedToning = ConvertColorModeStyleToLocalized(toning);
            return SingleTonings.SingleOrDefault(x => x.Toning == localizedToning);
        }

        #region Intitialization

        static void InitializeToningBrushes()
        {
            // Image previews keep their native size through Stretch.None, while the remaining
            // styles get a flat colour. Dictionary.Add throws on a repeated key, so each style may
            // be listed only once.
            ToningBrushes.Add(ColorToning.BlackAndWhite, new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Toning;component/Resources/B&W.png"))) { Stretch = Stretch.None });
            ToningBrushes.Add(ColorToning.Landscape, new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Toning;component/Resources/Landscape.png"))) { Stretch = Stretch.None });
            ToningBrushes.Add(ColorToning.Portrait, new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Toning;component/Resources/Portrait.png"))) { Stretch = Stretch.None });
            ToningBrushes.Add(ColorToning.Iron, new SolidColorBrush(Color.FromRgb(119, 141, 121)));
            ToningBrushes.Add(ColorToning.Gold, new SolidColorBrush(Color.FromRgb(112, 122, 141)));
            ToningBrushes.Add(ColorToning.Selenium, new SolidColorBrush(Color.FromRgb(136, 128, 141)));
            ToningBrushes.Add(ColorToning.SepiaTerra, new SolidColorBrush(Color.FromRgb(146, 124, 97)));
            ToningBrushes.Add(ColorToning.SepiaGold, new SolidColorBrush(Color.FromRgb(147, 118, 86)));
            ToningBrushes.Add(ColorToning.Sepia, new SolidColorBrush(Color.FromRgb(152, 103, 43)));
        }

        void initializeTonings()
        {
            // Walks every ColorToning value in enum order and keeps only those allowed by the
            // restriction.
            var modecStyles = new List<ToningStyleViewModel>();

            foreach (ColorToning item in Enum.GetValues(typeof(ColorToning)))
            {
                // The restriction is matched on the value's AppKitEnumAttribute key, not on the
                // enum value itself.
                var key = AppKitEnumAttribute.GetValue(item);

                if (colorModeStyleRestriction.AllowedColorModes.Contains(key))
                {
                    var brush = ToningBrushes.ContainsKey(item) ? ToningBrushes[item] : new SolidColorBrush(Colors.Transparent);

                    // The entry holds the displayed form of the style, so Sepia becomes SepiaFp
                    // here when the toning feature is active.
                    var tuningStyleViewModel = new ToningStyleViewModel(ConvertColorModeStyleToLocalized(item), brush);

                    modecStyles.Add(tuningStyleViewModel);
                }
            }

            // ToArray fixes the sorted list, so every later enumeration and lookup returns the
            // same instances the list holds. Sorting puts BlackAndWhite, Landscape and Portrait
            // first, then sorts the rest by name.
            SingleTonings = modecStyles.OrderBy(x => x.Toning, ColorToningComparer).ToArray();

            var exceptedColorToning = new[] { ColorToningLocalized.BlackAndWhite, ColorToningLocalized.Landscape, ColorToningLocalized.Portrait };
            // The split list is the sorted single list without the three image-preview styles, and
            // it keeps the same order and instances.
            SplitTonings = SingleTonings.Where(x => !exceptedColorToning.Contains(x.Toning)).ToArray();
        }

        #endregion Intitialization

        void resetToSingleToningIfNeeded()
        {
            if (emulateSingleToning())
                ToningMode = ToningMode.Single;
        }

        void SetAllPresetParameters()
        {
            // Runs only while a preset is being edited. It reads each value back through the view
            // model properties, so ToningMode is written as Single when split is only emulated,
            // and styles are converted back from SepiaFp.
            if (IsPresetEdition)
            {
                // The transaction groups all nine writes together.
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<IToningCorrection>(c => c.Active, Active);
                    Controller.SetValue<IToningCorrection>(c => c.ToningMode, ToningMode);
                    Controller.SetValue<IToningCorrection>(c => c.Toning, ConvertLocalizedToColorModeStyle(Toning.Toning));
                    Controller.SetValue<IToningCorrection>(c => c.ToningIntensity, ToningIntensity);
                    Controller.SetValue<IToningCorrection>(c => c.HighlightToning, ConvertLocalizedToColorModeStyle(HighToning.Toning));
                    Controller.SetValue<IToningCorrection>(c => c.HighlightToningIntensity, HighToningIntensity);
                    Controller.SetValue<IToningCorrection>(c => c.HighlighsLowlightsSeparation, HighlighsLowlightsSeparation);
                    Controller.SetValue<IToningCorrection>(c => c.LowlightToning, ConvertLocalizedToColorModeStyle(LowToning.Toning));
                    Controller.SetValue<IToningCorrection>(c => c.LowlightToningIntensity, LowToningIntensity);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Orders BlackAndWhite, Landscape and Portrait first, in that order, and sorts every other
    /// style by its localized description using invariant culture. For example,
    /// Compare(BlackAndWhite, Portrait) returns 0 - 2 = -2, and Compare(Portrait, Gold) returns -1
    /// because only Portrait is ranked.
    /// </summary>
    internal class ColorToningLocalizedComparer : IComparer<ColorToningLocalized>
    {
        readonly Dictionary<ColorToningLocalized, Int32> orderedToningTypes;

        public ColorToningLocalizedComparer()
        {
            orderedToningTypes = new Dictionary<ColorToningLocalized, Int32>() {
                { ColorToningLocalized.BlackAndWhite, 0 },
                { ColorToningLocalized.Landscape, 1 },
                { ColorToningLocalized.Portrait, 2 },
            };
        }

        public Int32 Compare(ColorToningLocalized x, ColorToningLocalized y)
        {
            // When both values are ranked, the difference of their ranks decides. When only one is
            // ranked, that one comes first.
            if (orderedToningTypes.ContainsKey(x) && orderedToningTypes.ContainsKey(y))
                return orderedToningTypes[x] - orderedToningTypes[y];

            if (orderedToningTypes.ContainsKey(x))
                return -1;

            if (orderedToningTypes.ContainsKey(y))
                return 1;

            return String.Compare(LocalizedEnumConverter.GetEnumDescription(x), LocalizedEnumConverter.GetEnumDescription(y), StringComparison.InvariantCulture);
        }
    }

    public class ToningStyleViewModel
    {
        public ToningStyleViewModel(ColorToningLocalized toning, Brush brush)
        {
            if (brush == null)
                throw new ArgumentNullException("brush");

            Brush = brush;
            Toning = toning;

            // Image previews get no border, and flat colours get a border one unit wide.
            BorderThickness = Brush is ImageBrush ? new System.Windows.Thickness(0) : new System.Windows.Thickness(1);
        }

        public Brush Brush { get; private set; }
        public System.Windows.Thickness BorderThickness { get; private set; }

        public ColorToningLocalized Toning { get; private set; }
    }
}
