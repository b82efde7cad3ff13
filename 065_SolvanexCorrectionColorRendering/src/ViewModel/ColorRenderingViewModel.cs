namespace Solvanex.Correction.ColorRendering.ViewModel
{
    #region

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces.Preview;

    using Solvanex.Correction.Common.ViewModel;
    using Solvanex.Correction.ColorRendering.ICC;
    using Solvanex.Correction.ColorRendering.Properties;
    using Solvanex.Correction.ICC.IccProfiles;
    using Solvanex.Correction.ICC.ViewModel;

    using LandeZa.OpticsPro.Activation.Interfaces;

    using PelveNex.CorrectionEngine.Color;
    using PelveNex.CorrectionEngine.Settings;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.Interfaces;

    using LandeZaActivation;

    using GalaSoft.MvvmLight;

    #endregion

    /// <summary>The color rendering view model.</summary>
    internal class ColorRenderingViewModel : CorrectionPaletteRestrictedViewModelBase<IColorRenderingCorrection>
    {
        #region Static Fields

        /// <summary>
        /// Each category picks its full list of rendering names from the restriction service;
        /// InitCategories intersects that list with the allowed names.
        /// </summary>
        private static readonly Dictionary<Category, Func<IColorRenderingRestriction, IEnumerable<string>>>
            CategoriesMappings =
                new Dictionary<Category, Func<IColorRenderingRestriction, IEnumerable<string>>>
                    {
                        {
                            Category.Original, restriction => restriction.AllOriginalColorRenderings
                        }, 
                        {
                            Category.ColorPositive, restriction => restriction.AllPositiveFilmColorRenderings
                        }, 
                        {
                            Category.ColorNegative, restriction => restriction.AllNegativeFilmColorRenderings
                        }, 
                        {
                            Category.BlackAndWhite, restriction => restriction.AllBlackAndWhiteFilmColorRenderings
                        }, 
                        {
                            Category.CrossProcessed, restriction => restriction.AllCrossProcessedFilmColorRenderings
                        }, 
                        {
                            Category.CameraBody, restriction => restriction.AllCameraBodyColorRenderings
                        }, 
                        {
                            Category.ICC, restriction => restriction.AllICCProfileColorRenderings
                        }
                    };

        /// <summary>
        /// Maps each enum value to its attribute string, so that the string lists from the
        /// restriction service can be turned back into enum values.
        /// </summary>
        private static Dictionary<ColorRenderingType, string> ColorRenderingTypesMapping =
            Enum.GetValues(typeof(ColorRenderingType)).Cast<ColorRenderingType>().ToDictionary(
                colorRenderingType => colorRenderingType, 
                colorRenderingType => AppKitEnumAttribute.GetValue(colorRenderingType));

        #endregion

        #region Fields

        private readonly IColorRenderingRestriction colorRenderingRestriction;

        private readonly IOpticsProEliteFeature opticsProEliteFeature;

        private readonly IMainWindowService mainWindowService;

        #endregion

        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="ColorRenderingViewModel" /> class.</summary>
        public ColorRenderingViewModel()
            : this(null, null, null, null, null, null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ColorRenderingViewModel"/> class.</summary>
        /// <param name="activationService">The activation service.</param>
        /// <param name="dispatcherHelper">The dispatcher helper.</param>
        /// <param name="mainWindowService">The main window service.</param>
        /// <param name="opticsProEliteFeature">The OpticsPro elite feature.</param>
        /// <param name="colorRenderingRestriction">The ColorRenderingRestriction service.</param>
        /// <param name="colorRenderingIccProfilesCollection">The collection of ICC profiles.</param>
        public ColorRenderingViewModel(
            IActivationService activationService,
            IDispatcherHelper dispatcherHelper,
            IMainWindowService mainWindowService, 
            IOpticsProEliteFeature opticsProEliteFeature,
            IColorRenderingRestriction colorRenderingRestriction, 
            ColorRenderingIccProfilesCollection colorRenderingIccProfilesCollection)
            : base(activationService, dispatcherHelper)
        {
            if (mainWindowService == null)
            {
                throw new ArgumentNullException("mainWindowService");
            }
            if (colorRenderingRestriction == null)
            {
                throw new ArgumentNullException("colorRenderingRestriction");
            }

            if (opticsProEliteFeature == null)
            {
                throw new ArgumentNullException("opticsProEliteFeature");
            }

            this.IccComboBoxViewModel = new IccComboBoxViewModel<ColorRenderingIccProfile>(
                colorRenderingIccProfilesCollection, 
                ColorRenderingIccProfile.Empty);
            this.IccComboBoxViewModel.SelectedIccProfileChanged += this.SelectedIccProfileChanged;
            this.IccComboBoxViewModel.IccProfileLoading += this.CustomizeIccProfileMode;
            this.IccComboBoxViewModel.IccProfileValidating += this.ValidateIccProfile;
            
            this.colorRenderingRestriction = colorRenderingRestriction;
            this.mainWindowService = mainWindowService;
            mainWindowService.ExternMouseWheel += this.ExternMouseWheel;

            this.InitCategories();

            this.opticsProEliteFeature = opticsProEliteFeature;
            this.opticsProEliteFeature.IsActivatedChanged += this.UpdateRestriction;
        }

        void InitCategories()
        {
            this.categoriesDictionaryRaw = new Dictionary<Category, IEnumerable<ColorRenderingType>>();
            this.categoriesDictionaryRgb = new Dictionary<Category, IEnumerable<ColorRenderingType>>();
            var categories = Enum.GetValues(typeof(Category)).OfType<Category>();
            // RGB images never offer camera body or ICC renderings, so those two categories are
            // never present in the RGB table.
            var rgbCategories = categories.Except(new[] { Category.CameraBody, Category.ICC });
            this.categoriesDictionaryRaw = this.InitCategories(categories, this.colorRenderingRestriction.AllowedRawColorRenderings);
            this.categoriesDictionaryRgb = this.InitCategories(rgbCategories, this.colorRenderingRestriction.AllowedRgbColorRenderings);
        }

        /// <summary>
        /// Builds, for each category, the rendering types that are both allowed and listed for that
        /// category. A type is matched through its AppKitEnumAttribute string. Categories that end
        /// up with no types are left out, so every key maps to at least one type. Example: if only
        /// two positive-film names are allowed, ColorPositive maps to those two types and the other
        /// film categories are absent.
        /// </summary>
        Dictionary<Category,IEnumerable<ColorRenderingType>> InitCategories(IEnumerable<Category> categories, IEnumerable<String> allowedRenderings)
        {
            var result = new Dictionary<Category, IEnumerable<ColorRenderingType>>();
            foreach(var category in categories)
            {
                var restrictedRenderings = new List<ColorRenderingType>();
                // CategoriesMappings must hold every Category passed in; a value missing from it
                // makes the indexer throw KeyNotFoundException.
                var renderings = allowedRenderings.Intersect(CategoriesMappings[category](this.colorRenderingRestriction)).ToArray();
                // The iteration follows the dictionary's key order, which gives the order of the
                // types offered to the user.
                foreach (var key in ColorRenderingTypesMapping.Keys)
                {
                    if (renderings.Contains(ColorRenderingTypesMapping[key]))
                    {
                        restrictedRenderings.Add(key);
                    }
                }
                if (restrictedRenderings.Count > 0)
                {
                    result.Add(category, restrictedRenderings);
                }
            }
            return result;
        }

        #endregion

        #region Public Properties

        /// <summary>Gets the IccComboBoxViewModel.</summary>
        public IccComboBoxViewModel<ColorRenderingIccProfile> IccComboBoxViewModel { get; private set; }

        /// <summary>Gets or sets the Active.</summary>
        public override bool Active
        {
            get
            {
                return this.Controller.GetValueOrDefault<IColorRenderingCorrection, bool>(c => c.Active);
            }

            set
            {
                this.Controller.SetValue<IColorRenderingCorrection>(c => c.Active, value, true, true);
            }
        }

        /// <summary>Gets or sets the Intensity.</summary>
        public int Intensity
        {
            get
            {
                return this.Controller.GetValueOrDefault<IColorRenderingCorrection, int>(c => c.Intensity);
            }

            set
            {
                this.Controller.SetValue<IColorRenderingCorrection>(c => c.Intensity, value, true, true);
            }
        }

        /// <summary>Gets the default value of the Intensity.</summary>
        public int DefaultIntensity { get; private set; }

        /// <summary>Gets the minimum value of the Intensity.</summary>
        public int MinIntensity { get; private set; }

        /// <summary>Gets the maximum value of the Intensity.</summary>
        public int MaxIntensity { get; private set; }

        /// <summary>Gets or sets the IntentAuto.</summary>
        public bool IntentAuto
        {
            get
            {
                return this.Controller.GetValueOrDefault<IColorRenderingCorrection, bool>(c => c.IntentAuto);
            }

            set
            {
                // Setting the same value does nothing, so no transaction is opened and no undo
                // step is recorded.
                if (value == this.IntentAuto)
                {
                    return;
                }

                using (this.Controller.OpenTransaction())
                {
                    this.Controller.SetValue<IColorRenderingCorrection>(c => c.IntentAuto, value, true, true);

                    if (!value)
                    {
                        // Switching to manual intent stores the last feedback intent, so the
                        // slider stays where the automatic value left it.
                        this.Controller.SetValue<IColorRenderingCorrection>(c => c.Intent, this.feedbackIntent, true, true);
                    }
                    else
                    {
                        // Switching to automatic removes the manual intent so that the engine
                        // computes it. The notification is raised because the getter now returns
                        // feedbackIntent.
                        this.Controller.RemoveValue<IColorRenderingCorrection>(c => c.Intent);
                        this.RaisePropertyChanged(() => this.Intent);
                    }

                    this.UpdateGlobalAuto();
                }
            }
        }

        /// <summary>Gets or sets the Intent.</summary>
        public int Intent
        {
            get
            {
                // In automatic mode the intent shown is the last feedback value from the engine,
                // not the stored one.
                return this.IntentAuto
                           ? this.feedbackIntent
                           : this.Controller.GetValueOrDefault<IColorRenderingCorrection, int>(c => c.Intent);
            }

            set
            {
                if (value == this.Intent)
                {
                    return;
                }

                using (this.Controller.OpenTransaction())
                {
                    // Moving the intent always leaves automatic mode; both values are written in
                    // one transaction, so they form a single change.
                    this.Controller.SetValue<IColorRenderingCorrection>(c => c.IntentAuto, false, true, true);
                    this.Controller.SetValue<IColorRenderingCorrection>(c => c.Intent, value, true, true);

                    this.UpdateGlobalAuto();
                }
            }
        }

        /// <summary>Gets the default value of the Intent.</summary>
        public int DefaultIntent { get; private set; }

        /// <summary>Gets the minimum value of the Intent.</summary>
        public int MinIntent { get; private set; }

        /// <summary>Gets the maximum value of the Intent.</summary>
        public int MaxIntent { get; private set; }

        /// <summary>Gets or sets the category of color rendering type</summary>
        public Category CurrentCategory
        {
            get
            {
                // Select the current category from the ColorRenderingType correction
                var type = Controller.GetValueOrDefault<IColorRenderingCorrection, ColorRenderingType>(c => c.ColorRenderingType);
                // Returns the first available category whose list holds the stored type, in
                // display order. If no category holds it, the default Category value is returned,
                // and AvailableColorRenderingTypes then indexes the dictionary with that value,
                // which can throw when that category has no allowed renderings.
                return this.AvailableCategories.FirstOrDefault(category => this.categoriesDictionary[category].Contains(type));
            }

            set
            {
                using (this.Controller.OpenTransaction())
                {
                    // Deduce the ColorRenderingType from the selected category.
                    // If the category is ICC, select the first available ICC profile.
                    // Else, select the first allowed ColorRenderingType.

                    if (value == Category.ICC)
                    {
                        var profile = this.IccComboBoxViewModel.SelectedIccProfile;

                        // Index 1 is taken because the first entry of the available list is
                        // expected to be the empty profile that the combo box was built with; with
                        // only that entry, ElementAtOrDefault returns null and the empty profile
                        // is kept.
                        if (profile.Equals(ColorRenderingIccProfile.Empty))
                        {
                            profile = this.IccComboBoxViewModel.AvailableIccProfiles.ElementAtOrDefault(1);

                            // If there are no available profiles, keep the ColorRenderingIccProfile.Empty value.
                            if (profile == null)
                            {
                                profile = ColorRenderingIccProfile.Empty;
                            }
                        }

                        // Setting the selection raises SelectedIccProfileChanged, which writes
                        // ColorRenderingType and ICCProfile inside the transaction opened above.
                        this.IccComboBoxViewModel.SelectedIccProfile = profile;
                    }
                    else
                    {
                        // The ICC path is cleared before the type is checked, so that leaving the
                        // ICC category never keeps a stale profile path in the correction.
                        this.Controller.SetValue<IColorRenderingCorrection>(c => c.ICCProfile, null, true, true);
                        var crType = this.Controller.GetValueOrDefault<IColorRenderingCorrection, ColorRenderingType>(c => c.ColorRenderingType);
                        // The current type is kept when it already belongs to the chosen category;
                        // otherwise the first allowed type is used. First() relies on every key of
                        // the dictionary having a non-empty list, which InitCategories guarantees.
                        if (!this.categoriesDictionary[value].Contains(crType))
                        {
                            this.Controller.SetValue<IColorRenderingCorrection>(
                                c => c.ColorRenderingType,
                                this.categoriesDictionary[value].First(),
                                true,
                                true);
                        }
                    }
                }
            }
        }

        public ColorRenderingType ColorRenderingType
        {
            get
            {
                var type = Controller.GetValueOrDefault<IColorRenderingCorrection, ColorRenderingType>(
                    c => c.ColorRenderingType);
                // If the current color rendering type is not found in the restriction table, consider that it is 
                // Original
                if(!AvailableCategories.Any(category => categoriesDictionary[category].Contains(type)))
                {
                    return ColorRenderingType.Original;
                }
                return type;
            }
            set
            {
                Controller.SetValue<IColorRenderingCorrection>(
                    c => c.ColorRenderingType,
                    value,
                    true,
                    true);
            }
        }

        /// <summary>Gets the available categories of color rendering type</summary>
        public IEnumerable<Category> AvailableCategories
        {
            get
            {
                // This list fixes the display order. The dictionary keys are unordered, so its
                // order cannot be used for display.
                var orderedCategories = new List<Category>
                {
                    Category.Original,
                    Category.CameraBody,
                    Category.ColorPositive,
                    Category.ColorNegative,
                    Category.BlackAndWhite,
                    Category.CrossProcessed,
                    Category.ICC
                };

                var categories = categoriesDictionary;

                // Select the ordered categories which are in the restriction table and in the "all categories"
                // table.
                foreach (
                    var category in
                        orderedCategories.Where(
                            category => categories.Keys.Contains(category) && categories[category].Any()))
                {
                    yield return category;
                }

                // Other categories, not in the predefined ordered list of categories (should not happen)
                foreach (var category in categories.Keys.Where(category => !orderedCategories.Contains(category)))
                {
                    yield return category;
                }
            }
        }

        /// <summary>Gets the allowed color rendering types.</summary>
        public IEnumerable<ColorRenderingType> AvailableColorRenderingTypes
        {
            get
            {
                var availableTypes = this.categoriesDictionary[CurrentCategory];
                
                return availableTypes;
            }
        }

        public bool HasAvailableColorRenderingTypes
        {
            get
            {
                return CurrentCategory != Category.ICC;
            }
        }

        public bool AreColorRenderingTypesVisible
        {
            get
            {
                return CurrentCategory != Category.ICC;
            }
        }

        public bool AreICCProfilesVisible
        {
            get
            {
                return CurrentCategory == Category.ICC;
            }
        }

        public bool ColorRenderingDropDownOpen
        {
            get;
            set;
        }

        Dictionary<Category, IEnumerable<ColorRenderingType>> categoriesDictionaryRgb;
        Dictionary<Category, IEnumerable<ColorRenderingType>> categoriesDictionaryRaw;
        Dictionary<Category, IEnumerable<ColorRenderingType>> categoriesDictionary;

        #endregion

        #region Public Methods and Operators

        /// <summary>Called when [cleanup].</summary>
        public override void Cleanup()
        {
            this.mainWindowService.ExternMouseWheel -= this.ExternMouseWheel;
            this.opticsProEliteFeature.IsActivatedChanged -= this.UpdateRestriction;

            this.IccComboBoxViewModel.IccProfileLoading -= this.CustomizeIccProfileMode;
            this.IccComboBoxViewModel.IccProfileValidating -= this.ValidateIccProfile;
            this.IccComboBoxViewModel.SelectedIccProfileChanged -= this.SelectedIccProfileChanged;
            this.IccComboBoxViewModel.Cleanup();
            
            base.Cleanup();
            // The feedback handler is detached after base cleanup, which relies on Controller
            // still being reachable at that point.
            this.Controller.FeedbackValuesChanged -= this.FeedbackValuesChanged;
        }

        /// <summary>Controller has been initialized.</summary>
        /// <param name="newController">The new controller.</param>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            // Subscribed here and not in the constructor because the controller only exists from
            // this point on.
            this.Controller.FeedbackValuesChanged += this.FeedbackValuesChanged;

            // Update the UI
            this.InitializeInternals();
        }

        private void InitializeInternals()
        {
            this.InitMinMaxDefault();

            this.InitDefaultFeedbackValues();

            // The source counts as RGB only when both PreBayer and Demosaic are set in its state;
            // any other combination falls back to the raw table, which also offers camera body and
            // ICC categories.
            var dictionaryIsRgb = (Controller.SourceItemState & SourceItemState.SourceItemRgb) == SourceItemState.SourceItemRgb;

            // Every getter that reads categoriesDictionary depends on this assignment, so a
            // binding that is read before the controller is initialized would meet a null
            // dictionary.
            this.categoriesDictionary = dictionaryIsRgb ? this.categoriesDictionaryRgb : this.categoriesDictionaryRaw;

            this.RaisePropertyChanged(() => this.AvailableCategories);
            this.UpdateSettings();
            this.UpdateGlobalAuto();

            // The handler is detached while the combo box is synchronised from the model, so that
            // selecting the stored profile does not write ColorRenderingType and ICCProfile back
            // through a new transaction. The finally block reattaches it even if UpdateIccProfile
            // throws.
            this.IccComboBoxViewModel.SelectedIccProfileChanged -= this.SelectedIccProfileChanged;
            try
            {
                this.UpdateIccProfile();
            }
            finally
            {
                this.IccComboBoxViewModel.SelectedIccProfileChanged += this.SelectedIccProfileChanged;
            }
        }

        protected override void UpdateRestriction()
        {
            this.InitCategories();
            this.InitializeInternals();
        }

        /// <summary>Controller value has been changed.</summary>
        /// <param name="correctionType">Type of the correction.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (typeof(IColorRenderingCorrection) == correctionType)
            {
                // When the ColorRenderingType or the ICCProfile has been set, update the UI
                // (need to update ICCProfile and ColorRenderingType for more consistency : if we load
                // a preset which has one of both values set, the other one is actually set later in the 
                // same transaction, and the view gets out-of-sync with the model)
                if (propertyName == "ColorRenderingType")
                {
                    this.UpdateSettings();
                }
                else if (propertyName == "ICCProfile")
                {
                    this.UpdateSettings();
                    this.UpdateIccProfile();
                }
                else if (propertyName == "IntentAuto")
                {
                    this.RaisePropertyChanged(() => this.Intent);
                }

                this.UpdateGlobalAuto();
            }
        }

        #endregion

        #region Methods

        private void UpdateGlobalAuto()
        {
            IsGlobalAuto = IntentAuto;
        }

        /// <summary>
        /// Initializes the minimum, maximum and default values.
        /// </summary>
        private void InitMinMaxDefault()
        {
            this.InitMinMaxDefaultValue<int>(
            c => c.Intensity, 
                () => this.MinIntensity, 
                () => this.MaxIntensity, 
                () => this.DefaultIntensity);
            this.InitMinMaxDefaultValue<int>(
                c => c.Intent,
                () => this.MinIntent,
                () => this.MaxIntent,
                () => this.DefaultIntent);
        }

        /// <summary>Initialize the defaut values for the feedback values.</summary>
        private void InitDefaultFeedbackValues()
        {
            // Until the engine sends feedback, automatic mode shows the default intent.
            this.feedbackIntent = this.DefaultIntent;
        }

        // Feedback values for the Intent
        private int feedbackIntent;


        /// <summary>Occur when the feedback values change.</summary>
        /// <param name="parameters">Key is the CorrectionName and Value is a List of property names.</param>
        /// <param name="source">Source that triggered the feedback : Controller / Histogram / Preview</param>
        private void FeedbackValuesChanged(Dictionary<Type, List<string>> parameters, UpdateSource source)
        {
            // Feedback is only taken from the controller, and only while the correction is active
            // and outside preset edition.
            if (source != UpdateSource.Prepare || !this.Active || this.IsPresetEdition)
            {
                return;
            }

            if (IntentAuto)
            {
                object value;
                if(this.Controller.TryGetFeedbackValue<IColorRenderingCorrection>(c => c.IntentFeedback, out value))
                {
                    // The feedback is assumed to be an int; any other boxed type makes this cast
                    // throw InvalidCastException.
                    this.feedbackIntent = (int)value;
                    this.RaisePropertyChanged(() => this.Intent);
                }
            }
        }

        /// <summary>Updates all UI settings.</summary>
        private void UpdateSettings()
        {
            this.RaisePropertyChanged(() => this.CurrentCategory);
            this.RaisePropertyChanged(() => this.AvailableColorRenderingTypes);
            this.RaisePropertyChanged(() => this.HasAvailableColorRenderingTypes);
            this.RaisePropertyChanged(() => this.ColorRenderingType);
            this.RaisePropertyChanged(() => this.AreColorRenderingTypesVisible);
            this.RaisePropertyChanged(() => this.AreICCProfilesVisible);
        }

        /// <summary>Called when the IccProfile has changed in the combo box view model.</summary>
        /// <param name="iccProfile">The new IccProfile.</param>
        private void SelectedIccProfileChanged(ColorRenderingIccProfile iccProfile)
        {
            // If there are no other available profiles (besides the empty profile), 
            // reset the ColorRenderingType Raw Lin / Fid if it had been toggled.
            if (IccComboBoxViewModel.AvailableIccProfiles.Count() == 1)
            {
                if (ColorRenderingType == ColorRenderingType.ICCRawLin ||
                    ColorRenderingType == ColorRenderingType.ICCRawFid)
                {
                    // Writing Original here leads to ControllerValueChanged, which refreshes the
                    // UI; the selected profile is not applied.
                    ColorRenderingType = ColorRenderingType.Original;
                    return;
                }
            }

            // Otherwise, apply the selected profile and the appropriate profile reference.
            using (Controller.OpenTransaction())
            {
                Controller.SetValue<IColorRenderingCorrection>(
                    c => c.ColorRenderingType,
                    (ColorRenderingType)iccProfile.Reference,
                    true,
                    true);

                Controller.SetValue<IColorRenderingCorrection>(
                    c => c.ICCProfile,
                    iccProfile.FilePath,
                    true,
                    true);
            }
        }

        /// <summary>Customize the profile with its mode.</summary>
        /// <param name="profile">The profile to customize.</param>
        private void CustomizeIccProfileMode(ref ColorRenderingIccProfile profile)
        {
            var dialog = new ICCProfileInfoDialog
                             {
                                 Title = Path.GetFileName(profile.FilePath),
                                 Owner = Application.Current.MainWindow
                             };

            // If the dialog hasn't been confirmed by the user
            if (dialog.ShowDialog() != true)
            {
                // Fallback on empty profile
                profile = IccProfile<ColorRenderingIccProfile>.Empty;
                return;
            }

            profile.Reference = dialog.ICCProfile;
        }

        /// <summary>Updates the current profile.</summary>
        private void UpdateIccProfile()
        {
            var renderingType = Controller.GetValueOrDefault<IColorRenderingCorrection, ColorRenderingType>(c => c.ColorRenderingType);
            var iccProfilePath = Controller.GetValueOrDefault<IColorRenderingCorrection, string>(c => c.ICCProfile);

            // ICC profile is required, and rendering type must be set to ICC Profile Fid or ICC Profile Lin
            if (string.IsNullOrEmpty(iccProfilePath) || (renderingType != ColorRenderingType.ICCRawFid && renderingType != ColorRenderingType.ICCRawLin))
            {
                return;
            }

            // Get the matching profile in the combo box, but also which has the matching reference
            var profile = IccComboBoxViewModel.AvailableIccProfiles.FirstOrDefault(iccProfile => iccProfile.FilePath == iccProfilePath && (int)iccProfile.Reference == (int)renderingType);

            // If the profile wasn't found in the combo box (should never happen since the correction can't
            // be set with a profile path & reference that wasn't in the combo box, but just in case (e.g. preset), we create it)
            if (profile == null)
            {
                // The profile is built from the stored values so that it can still be selected
                // when a preset refers to a profile that is not listed.
                profile = new ColorRenderingIccProfile
                              {
                                  FilePath = iccProfilePath, 
                                  Reference = (IccProfileReference)renderingType
                              };
            }

            IccComboBoxViewModel.SelectedIccProfile = profile;
        }

        /// <summary>Validates an ICC profile.</summary>
        /// <param name="filepath">The filepath of the profile being validated.</param>
        /// <param name="errormessage">The user feedback if profile is not validated.</param>
        /// <returns>Whether the profile is valid or not.</returns>
        private bool ValidateIccProfile(string filepath, out string errormessage)
        {
            var validated = false;
            try
            {
                using (var colorSpace = new ColorSpace(filepath))
                {
                    // Only valid RGB profiles are accepted. Any exception while opening the file,
                    // such as an unreadable or malformed profile, is treated as a rejection rather
                    // than passed on.
                    validated = colorSpace.IsValid && colorSpace.IsRGB;
                }
            }
            catch
            {
                validated = false;
            }

            errormessage = validated ? null : Resources.ICCProfileSelectError_NotRGB;

            return validated;
        }

        private void ExternMouseWheel(System.Windows.Forms.MouseEventArgs mouseArgs, HandledEventArgs e)
        {
            // If the dropdown is open, mouse wheel should not be propagated to main window
            e.Handled |= ColorRenderingDropDownOpen;
        }

        #endregion
    }
}
