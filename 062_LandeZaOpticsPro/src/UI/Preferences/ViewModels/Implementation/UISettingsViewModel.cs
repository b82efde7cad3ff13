/*
 * Binds general UI preferences to an IUISettings object; most properties read and write that
 * object directly and raise change notification. The default RAW and RGB presets are read from the
 * preset manager, but the setter stores the preset's relative file path, obtained through the
 * preset service, in the settings. The background color is offered as a single gray level, and the
 * prime feature's activation state gates the force-prime option. Save hands off to the settings
 * object.
 */
using PostSharp;
using PostSharp.Patterns.Contracts;
using System.Linq.Expressions;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
    public class UISettingsViewModel : PreferencesViewModel, IUISettingsViewModel
    {
        /// <summary>
        /// Null checks come from the PostSharp NotNull contracts on the parameters rather than from
        /// code in the body.
        /// </summary>
        public UISettingsViewModel([NotNull] IUISettings settings, [NotNull]IPresetManager presetManager, [NotNull]  IPresetService presetService, [NotNull]IPrimeFeature primeFeature)
        {
            this.settings = settings;
            this.presetManager = presetManager;
            this.presetService = presetService;
            this.primeFeature = primeFeature;
        }

        public bool AutoDownloadCAF
        {
            get
            {
                return this.Settings.AutoDownloadCAF;
            }
            set
            {
                this.Settings.AutoDownloadCAF = value;
                this.RaisePropertyChanged(() => this.AutoDownloadCAF);
            }
        }

        /// <summary>
        /// Read-only and taken from the prime feature's activation state. This class raises no
        /// change notification for it, so a view sees a new value only when it rereads the
        /// property.
        /// </summary>
        public bool CanForcePrimeOnSuperRAW
        {
            get
            {
                return primeFeature.IsActivated;
            }
        }

        public bool ForcePrimeOnSuperRAW
        {
            get
            {
                return this.Settings.ForcePrimeOnSuperRAW;
            }
            set
            {
                this.Settings.ForcePrimeOnSuperRAW = value;
                this.RaisePropertyChanged(() => this.ForcePrimeOnSuperRAW);
            }
        }

        public bool AutoApplySceneModePresets
        {
            get
            {
                return this.Settings.AutoApplySceneModePresets;
            }
            set
            {
                this.Settings.AutoApplySceneModePresets = value;
                this.RaisePropertyChanged(() => this.AutoApplySceneModePresets);
            }
        }

        public double PrefsGridSize
        {
            get
            {
                return this.Settings.PrefsGridSize;
            }
            set
            {
                this.Settings.PrefsGridSize = value;
                this.RaisePropertyChanged(() => this.PrefsGridSize);
            }
        }

        /// <summary>
        /// Gets or sets the GUI Language.
        /// </summary>
        public string PrefsLanguage
        {
            get
            {
                return this.Settings.PrefsLanguage;
            }
            set
            {
                this.Settings.PrefsLanguage = value;
                this.RaisePropertyChanged(() => this.PrefsLanguage);
            }
        }

        public bool PrefsAutoUpdate
        {
            get
            {
                return this.Settings.PrefsAutoUpdate;
            }
            set
            {
                this.Settings.PrefsAutoUpdate = value;
                this.RaisePropertyChanged(() => this.PrefsAutoUpdate);
            }
        }

        public bool AuthorizeToCollectData
        {
            get
            {
                return this.Settings.AuthorizeToCollectData;
            }
            set
            {
                this.Settings.AuthorizeToCollectData = value;
                this.RaisePropertyChanged(() => this.AuthorizeToCollectData);
            }
        }

        public bool PrefsUseLegacyFilmpackColorHandling
        {
            get
            {
                return this.Settings.PrefsUseLegacyFilmpackColorHandling;
            }
            set
            {
                this.Settings.PrefsUseLegacyFilmpackColorHandling = value;
                this.RaisePropertyChanged(() => this.PrefsUseLegacyFilmpackColorHandling);
            }
        }

        /// <summary>
        /// Get and set go through different objects. The getter asks the preset manager, while the
        /// setter converts the preset to a relative path without extension and stores that string
        /// in the settings.
        /// </summary>
        public IPreset DefaultRAWPreset
        {
            get
            {
                return this.presetManager.DefaultPresetForRawImages;
            }
            set
            {
                // A notification for DefaultRAWPreset follows, but the getter returns what the
                // preset manager holds, not the string just stored.
                this.Settings.DefaultRAWPreset = this.presetService.GetRelativePresetFilePathWithoutExtension(value);
                this.RaisePropertyChanged(() => this.DefaultRAWPreset);
            }
        }

        public IPreset DefaultRGBPreset
        {
            get
            {
                return this.presetManager.DefaultPresetForRgbImages;
            }
            set
            {
                this.Settings.DefaultRGBPreset = this.presetService.GetRelativePresetFilePathWithoutExtension(value);
                this.RaisePropertyChanged(() => this.DefaultRGBPreset);
            }
        }

        /// <summary>
        /// Only the red channel is read, so a non-gray color stored elsewhere shows as its red
        /// level.
        /// </summary>
        public byte PrefsBackgroundColorLevel
        {
            get
            {
                return Settings.ViewerBackgroundColor.R;
            }
            set
            {
                // Writes one byte to all three channels: 128 becomes RGB(128,128,128) and reads
                // back as 128. Color.FromRgb sets alpha to 255.
                Settings.ViewerBackgroundColor = Color.FromRgb(value, value, value);
                this.RaisePropertyChanged(() => this.PrefsBackgroundColorLevel);
            }
        }

        protected IUISettings Settings
        {
            get { return settings; }
        }

        /// <summary>
        /// The setters above write to the settings object immediately; this call only invokes that
        /// object's Save.
        /// </summary>
        public override void Save()
        {
            this.Settings.Save();
        }
        
        private readonly IUISettings settings;

        private readonly IPresetManager presetManager;

        private readonly IPresetService presetService;

        private readonly IPrimeFeature primeFeature;
    }
}
