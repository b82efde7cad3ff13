/*
 * Buffers edits to the general UI preferences. Each editable setting has a private copy plus a
 * flag recording whether its setter ran during the current edit. BeginEditTemplateMethod loads
 * every copy from the wrapped object and clears every flag. EndEditTemplateMethod writes a copy
 * back only when its flag is set and the value differs from the wrapped one, so untouched or
 * unchanged settings never call the wrapped setters. Outside an edit, all reads and writes go
 * straight to the wrapped object, and CanForcePrimeOnSuperRAW is always forwarded.
 */
using System.Linq.Expressions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Editables
{
    /// <summary>The EditableUISettings view model.</summary>
    public class EditableUISettingsViewModel
        : EditablePreferencesViewModel<IUISettingsViewModel>, IUISettingsViewModel
    {
        /// <summary>
        /// Each setting is stored as a value plus a modified flag. The flag is set whenever the
        /// setter runs during an edit, even if the new value equals the old one.
        /// </summary>
        private bool autoDownloadCaf;
        private bool isAutoDownloadCafModified;
        private bool forcePrimeOnSuperRaw;
        /// <summary>
        /// isForcePrimeOnSuperRaw is the modified flag for forcePrimeOnSuperRaw, despite its name.
        /// </summary>
        private bool isForcePrimeOnSuperRaw;
        private bool autoApplySceneModePresets;
        private bool isAutoApplySceneModePresetsModified;
        private double gridSize;
        private bool isGridSizeModified;
        private string language;
        private bool isLanguageModified;
        private bool autoUpdate;
        private bool isAutoUpdateModified;
        private bool authorizeToCollectData;
        private bool isAuthorizeToCollectDataModified;
        private bool useLegacyFilmpackColorHandling;
        private bool isUseLegacyFilmpackColorHandlingModified;
        /// <summary>
        /// Preset copies are references, so the buffered value and the wrapped value can be the
        /// same object.
        /// </summary>
        private IPreset defaultRawPreset;
        private bool isDefaultRawPresetModified;
        private IPreset defaultRgbPreset;
        private bool isDefaultRgbPresetModified;
        /// <summary>
        /// Byte-typed, so any buffered level lies between 0 and 255.
        /// </summary>
        private byte backgroundColorLevel;
        private bool isBackgroundColorLevelModified;

        /// <summary>Initializes a new instance of the <see cref="EditableUISettingsViewModel" /> class.</summary>
        /// <param name="editable">The editable.</param>
        public EditableUISettingsViewModel(IUISettingsViewModel editable) : base(editable)
        {
        }

        /// <summary>Auto download CA f.</summary>
        public bool AutoDownloadCAF
        {
            // While editing, a set updates the copy and marks it modified. Outside an edit, it
            // writes through and sets no flag.
            get { return IsEditing ? autoDownloadCaf : Editable.AutoDownloadCAF; }
            set
            {
                if (IsEditing)
                {
                    autoDownloadCaf = value;
                    isAutoDownloadCafModified = true;
                }
                else
                {
                    Editable.AutoDownloadCAF = value;
                }
                RaisePropertyChanged(() => AutoDownloadCAF);
            }
        }

        /// <summary>Can force prime on super r AW.</summary>
        public bool CanForcePrimeOnSuperRAW
        {
            // Not buffered and has no setter; it reads the wrapped object both during and outside
            // an edit.
            get { return Editable.CanForcePrimeOnSuperRAW; }
        }

        /// <summary>Force prime on super r AW.</summary>
        public bool ForcePrimeOnSuperRAW
        {
            get { return IsEditing ? forcePrimeOnSuperRaw : Editable.ForcePrimeOnSuperRAW; }
            set
            {
                if (IsEditing)
                {
                    forcePrimeOnSuperRaw = value;
                    // Marks the value as modified for the commit check in EndEditTemplateMethod.
                    isForcePrimeOnSuperRaw = true;
                }
                else
                {
                    Editable.ForcePrimeOnSuperRAW = value;
                }
                RaisePropertyChanged(() => ForcePrimeOnSuperRAW);
            }
        }

        /// <summary>Auto apply scene mode presets.</summary>
        public bool AutoApplySceneModePresets
        {
            get { return IsEditing ? autoApplySceneModePresets : Editable.AutoApplySceneModePresets; }
            set
            {
                if (IsEditing)
                {
                    autoApplySceneModePresets = value;
                    isAutoApplySceneModePresetsModified = true;
                }
                else
                {
                    Editable.AutoApplySceneModePresets = value;
                }
                RaisePropertyChanged(() => AutoApplySceneModePresets);
            }
        }

        /// <summary>Gets or sets the size of the prefs grid.</summary>
        public double PrefsGridSize
        {
            get { return IsEditing ? gridSize : Editable.PrefsGridSize; }
            set
            {
                if (IsEditing)
                {
                    gridSize = value;
                    isGridSizeModified = true;
                }
                else
                {
                    Editable.PrefsGridSize = value;
                }
                RaisePropertyChanged(() => PrefsGridSize);
            }
        }

        /// <summary>Gets or sets the prefs language.</summary>
        public string PrefsLanguage
        {
            // A null language can be buffered and read back during the edit, but it is never
            // committed.
            get { return IsEditing ? language : Editable.PrefsLanguage; }
            set
            {
                if (IsEditing)
                {
                    language = value;
                    isLanguageModified = true;
                }
                else
                {
                    Editable.PrefsLanguage = value;
                }
                RaisePropertyChanged(() => PrefsLanguage);
            }
        }

        /// <summary>Gets or sets the prefs auto update.</summary>
        public bool PrefsAutoUpdate
        {
            get { return IsEditing ? autoUpdate : Editable.PrefsAutoUpdate; }
            set
            {
                if (IsEditing)
                {
                    autoUpdate = value;
                    isAutoUpdateModified = true;
                }
                else
                {
                    Editable.PrefsAutoUpdate = value;
                }
                RaisePropertyChanged(() => PrefsAutoUpdate);
            }
        }

        /// <summary>Authorize to collect data.</summary>
        public bool AuthorizeToCollectData
        {
            get { return IsEditing ? authorizeToCollectData : Editable.AuthorizeToCollectData; }
            set
            {
                if (IsEditing)
                {
                    authorizeToCollectData = value;
                    isAuthorizeToCollectDataModified = true;
                }
                else
                {
                    Editable.AuthorizeToCollectData = value;
                }
                RaisePropertyChanged(() => AuthorizeToCollectData);
            }
        }

        /// <summary>Gets or sets a value indicating whether the prefs use legacy filmpack color handling.</summary>
        public bool PrefsUseLegacyFilmpackColorHandling
        {
            get { return IsEditing ? useLegacyFilmpackColorHandling : Editable.PrefsUseLegacyFilmpackColorHandling; }
            set
            {
                if (IsEditing)
                {
                    useLegacyFilmpackColorHandling = value;
                    isUseLegacyFilmpackColorHandlingModified = true;
                }
                else
                {
                    Editable.PrefsUseLegacyFilmpackColorHandling = value;
                }
                RaisePropertyChanged(() => PrefsUseLegacyFilmpackColorHandling);
            }
        }

        /// <summary>Gets or sets the default raw preset.</summary>
        public IPreset DefaultRAWPreset
        {
            // Setting a null preset during an edit changes what this getter returns until the edit
            // ends. The commit skips null, so the wrapped default stays as it was.
            get { return IsEditing ? defaultRawPreset : Editable.DefaultRAWPreset; }
            set
            {
                if (IsEditing)
                {
                    defaultRawPreset = value;
                    isDefaultRawPresetModified = true;
                }
                else
                {
                    Editable.DefaultRAWPreset = value;
                }
                RaisePropertyChanged(() => DefaultRAWPreset);
            }
        }

        /// <summary>Gets or sets the default rgb preset.</summary>
        public IPreset DefaultRGBPreset
        {
            get { return IsEditing ? defaultRgbPreset : Editable.DefaultRGBPreset; }
            set
            {
                if (IsEditing)
                {
                    defaultRgbPreset = value;
                    isDefaultRgbPresetModified = true;
                }
                else
                {
                    Editable.DefaultRGBPreset = value;
                }
                RaisePropertyChanged(() => DefaultRGBPreset);
            }
        }

        /// <summary>Gets or sets the prefs background color level.</summary>
        public byte PrefsBackgroundColorLevel
        {
            get { return IsEditing ? backgroundColorLevel : Editable.PrefsBackgroundColorLevel; }
            set
            {
                if (IsEditing)
                {
                    backgroundColorLevel = value;
                    isBackgroundColorLevelModified = true;
                }
                else
                {
                    Editable.PrefsBackgroundColorLevel = value;
                }
                RaisePropertyChanged(() => PrefsBackgroundColorLevel);
            }
        }

        /// <summary>Begins edit template method.</summary>
        protected override void BeginEditTemplateMethod()
        {
            // Every flag is cleared at begin, so values set during an earlier edit never leak into
            // this commit.
            base.BeginEditTemplateMethod();
            autoDownloadCaf = Editable.AutoDownloadCAF;
            isAutoDownloadCafModified = false;
            forcePrimeOnSuperRaw = Editable.ForcePrimeOnSuperRAW;
            isForcePrimeOnSuperRaw = false;
            autoApplySceneModePresets = Editable.AutoApplySceneModePresets;
            isAutoApplySceneModePresetsModified = false;
            gridSize = Editable.PrefsGridSize;
            isGridSizeModified = false;
            language = Editable.PrefsLanguage;
            isLanguageModified = false;
            autoUpdate = Editable.PrefsAutoUpdate;
            isAutoUpdateModified = false;
            authorizeToCollectData = Editable.AuthorizeToCollectData;
            isAuthorizeToCollectDataModified = false;
            useLegacyFilmpackColorHandling = Editable.PrefsUseLegacyFilmpackColorHandling;
            isUseLegacyFilmpackColorHandlingModified = false;
            defaultRawPreset = Editable.DefaultRAWPreset;
            isDefaultRawPresetModified = false;
            defaultRgbPreset = Editable.DefaultRGBPreset;
            isDefaultRgbPresetModified = false;
            backgroundColorLevel = Editable.PrefsBackgroundColorLevel;
            isBackgroundColorLevelModified = false;
        }

        /// <summary>Ends edit template method.</summary>
        protected override void EndEditTemplateMethod()
        {
            // Two conditions must hold. The flag must show the setter ran, and the value must
            // differ from the wrapped one. For example, toggling true to false and back to true
            // leaves the flag set but the values equal, so no write happens and the wrapped setter
            // is not called.
            if (isAutoDownloadCafModified && !autoDownloadCaf.Equals(Editable.AutoDownloadCAF))
            {
                Editable.AutoDownloadCAF = autoDownloadCaf;
            }
            if (isForcePrimeOnSuperRaw && !forcePrimeOnSuperRaw.Equals(Editable.ForcePrimeOnSuperRAW))
            {
                Editable.ForcePrimeOnSuperRAW = forcePrimeOnSuperRaw;
            }
            if (isAutoApplySceneModePresetsModified && !autoApplySceneModePresets.Equals(Editable.AutoApplySceneModePresets))
            {
                Editable.AutoApplySceneModePresets = autoApplySceneModePresets;
            }
            // double.Equals is an exact comparison, so 1.0 against 1.0000001 counts as a change
            // and is written.
            if (isGridSizeModified && !gridSize.Equals(Editable.PrefsGridSize))
            {
                Editable.PrefsGridSize = gridSize;
            }
            // A null language is kept out even when flagged. A non-null value is compared with
            // string.Equals, which is ordinal and case-sensitive, so "en" against "EN" is written.
            if (isLanguageModified && null != language && !language.Equals(Editable.PrefsLanguage))
            {
                Editable.PrefsLanguage = language;
            }
            if (isAutoUpdateModified && !autoUpdate.Equals(Editable.PrefsAutoUpdate))
            {
                Editable.PrefsAutoUpdate = autoUpdate;
            }
            if (isAuthorizeToCollectDataModified && !authorizeToCollectData.Equals(Editable.AuthorizeToCollectData))
            {
                Editable.AuthorizeToCollectData = authorizeToCollectData;
            }
            // Same rule as the other flags, split over two lines only for length.
            if (isUseLegacyFilmpackColorHandlingModified &&
                !useLegacyFilmpackColorHandling.Equals(Editable.PrefsUseLegacyFilmpackColorHandling))
            {
                Editable.PrefsUseLegacyFilmpackColorHandling = useLegacyFilmpackColorHandling;
            }
            // Comparison uses the preset's own Equals. A null buffered preset is never committed,
            // even if it was explicitly set.
            if (isDefaultRawPresetModified && null != defaultRawPreset && !defaultRawPreset.Equals(Editable.DefaultRAWPreset))
            {
                Editable.DefaultRAWPreset = defaultRawPreset;
            }
            if (isDefaultRgbPresetModified && null != defaultRgbPreset && !defaultRgbPreset.Equals(Editable.DefaultRGBPreset))
            {
                Editable.DefaultRGBPreset = defaultRgbPreset;
            }
            // Byte comparison is by value, so setting 128 over an existing 128 writes nothing.
            if (isBackgroundColorLevelModified && !backgroundColorLevel.Equals(Editable.PrefsBackgroundColorLevel))
            {
                Editable.PrefsBackgroundColorLevel = backgroundColorLevel;
            }
            // The base end step runs only after every qualifying value has been written back.
            base.EndEditTemplateMethod();
        }
    }
}
