/*
 * Presents user-interface preferences over two settings stores: the application settings reached
 * through the base class, and a processing settings object kept in a field. Most properties pass
 * straight through to the application settings, while the legacy film pack color flag lives in the
 * processing store. Four events report changes to grid size, auto update and the two default
 * preset paths. Save and Reload are overridden so both stores are persisted or reverted together.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Processing;
using LandeZa.OpticsPro.Helper;
using LandeZa.OpticsPro.Interfaces.Preferences;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.Preferences
{
    /// <summary>
    /// Shared creation means MEF gives every importer the same instance, so handlers that one part
    /// attaches to the change events also fire when any other part calls the setters.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class UISettings : SettingsBasedSettings, IUISettings
    {
        private readonly Solvanex.Processing.Properties.Settings processingSettings;

        /// <summary>Initialize <c>Classname()</c> with default parameters.</summary>
        public UISettings()
            : this(LandeZa.OpticsPro.Properties.Settings.Default,Solvanex.Processing.Properties.Settings.Default)
        {

        }
        /// <summary>Initialize <c>Classname()</c> with specified parameters.</summary>
        internal UISettings(LandeZa.OpticsPro.Properties.Settings settings, Solvanex.Processing.Properties.Settings processingSettings)
            : base(settings)
        {
            // This store is not checked for null; a null store would fail only when the film pack
            // flag, Save or Reload is used.
            this.processingSettings = processingSettings;
        }

        /// <summary>This event is fired when GridSize has changed.</summary>
        public event Action<double> GridSizeChanged;

        /// <summary>This event is fired when default raw preset has changed.</summary>
        public event Action<string> DefaultRawPresetChanged;

        /// <summary>This event is fired when default rgb preset has changed.</summary>
        public event Action<string> DefaultRGBPresetChanged;

        /// <summary>This event is fired when auto update has changed.</summary>
        public event Action<bool> AutoUpdateChanged;

        #region IUISettings Members
        /// <summary>Get and Set PrefsLanguage.</summary>
        public string PrefsLanguage
        {
            get
            {
                // The store holds whatever ToIsoCode returns, and the getter maps it back with
                // ToLanguage, so callers work with the helper's language form, not the stored
                // code.
                return LanguageHelper.Instance.ToLanguage(Settings.PrefsLanguage);
            }
            set
            {
                Settings.PrefsLanguage = LanguageHelper.Instance.ToIsoCode(value);
            }
        }

        public bool PrefsAutoUpdate
        {
            get
            {
                return Settings.PrefsAutoUpdate;
            }
            set
            {
                // The event fires only on a real change; assigning the current value again neither
                // writes nor notifies.
                if (Settings.PrefsAutoUpdate != value)
                {
                    Settings.PrefsAutoUpdate = value;
                    if (AutoUpdateChanged != null)
                        AutoUpdateChanged(value);
                }
            }
        }
        public bool AuthorizeToCollectData
        {
            get
            {
                return Settings.AuthorizeToCollectData;
            }
            set
            {
                // Setting consent also sets EmptyFeedbackPushRequired to the opposite value:
                // revoking (true to false) sets it true, and granting sets it false. Reassigning
                // the same value leaves both untouched, and no event is raised.
                if (Settings.AuthorizeToCollectData != value)
                {
                    Settings.AuthorizeToCollectData = value;
                    Settings.EmptyFeedbackPushRequired = !value;
                }
            }
        }
        /// <summary>Get and Set PrefsUseLegacyFilmpackColorHandling.</summary>
        public bool PrefsUseLegacyFilmpackColorHandling
        {
            get
            {
                // This flag is backed by the processing store, not the base settings, which is why
                // Save and Reload below also call that store.
                return processingSettings.UseLegacyFilmpackColorHandling;
            }
            set
            {
                processingSettings.UseLegacyFilmpackColorHandling = value;
            }
        }

        /// <summary>Get and Set DefaultRAWPreset.</summary>
        public string DefaultRAWPreset
        {
            get
            {
                return Settings.DefaultRAWPresetPath;
            }
            set
            {
                // Unlike grid size and auto update, this raises the event on every assignment,
                // even when the path is unchanged.
                Settings.DefaultRAWPresetPath = value;
                if (DefaultRawPresetChanged != null)
                    DefaultRawPresetChanged(value);
            }
        }
        /// <summary>Get and Set DefaultRGBPreset.</summary>
        public string DefaultRGBPreset
        {
            get
            {
                return Settings.DefaultRGBPresetPath;
            }
            set
            {
                // As with the RAW preset, the path is written and announced each time, with no
                // comparison.
                Settings.DefaultRGBPresetPath = value;
                if (DefaultRGBPresetChanged != null)
                    DefaultRGBPresetChanged(value);
            }
        }



        /// <summary>Get and Set EmptyFeedbackPushRequired.</summary>
        public bool EmptyFeedbackPushRequired
        {
            get
            {
                return Settings.EmptyFeedbackPushRequired;
            }
            set
            {
                Settings.EmptyFeedbackPushRequired = value;
            }
        }

        /// <summary>Gets or sets the viewer background color.</summary>
        public System.Windows.Media.Color ViewerBackgroundColor
        {
            get
            {
                return Settings.ViewerBackgroundColor;
            }
            set
            {
                Settings.ViewerBackgroundColor = value ;

            }
        }

        /// <summary>Determines whether the viewer background color value is default color or not.</summary>
        public bool IsDefaultViewerBackgroundColor
        {
            get
            {
                // The default is looked up in the settings metadata declared for the
                // ViewerBackgroundColor setting, rather than taken from a hard-coded color.
                var defaultColorValue = Settings.Properties[@"ViewerBackgroundColor"].DefaultValue;
                // Both sides are compared as text, so the result is true only when the default's
                // string form equals Color.ToString of the current value.
                return ViewerBackgroundColor.ToString() == defaultColorValue.ToString();
            }
        }

        /// <summary>Get and Set AutoDownloadCAF.</summary>
        public bool AutoDownloadCAF
        {
            get
            {
                return Settings.AutoDownloadCAF;
            }
            set
            {
                Settings.AutoDownloadCAF = value;
            }
        }

        /// <summary>Get and Set ForcePrimeOnSuperRAW.</summary>
        public bool ForcePrimeOnSuperRAW
        {
            get
            {
                return Settings.ForcePrimeOnSuperRAW;
            }
            set
            {
                Settings.ForcePrimeOnSuperRAW = value;
            }
        }

        /// <summary>Get and Set AutoApplySceneModePresets.</summary>
        public bool AutoApplySceneModePresets
        {
            get
            {
                return Settings.AutoApplySceneModePresets;
            }
            set
            {
                Settings.AutoApplySceneModePresets = value;
            }
        }

        /// <summary>Get NoiseReductionLowScalePreviewEnabled (an application setting).</summary>
        public bool NoiseReductionLowScalePreviewEnabled
        {
            get
            {
                // This setting is read-only here; this class offers no way to change it.
                return Settings.NoiseReductionLowScalePreviewEnabled;
            }
        }
        /// <summary>Get and Set PrefsGridSize.</summary>
        public double PrefsGridSize
        {
            get
            {
                return Settings.PrefsGridSize;
            }
            set
            {
                // The comparison is exact for floating-point values: any difference, however
                // small, writes the value and raises GridSizeChanged.
                if (Settings.PrefsGridSize != value)
                {
                    Settings.PrefsGridSize = value;
                    if (GridSizeChanged != null)
                        GridSizeChanged(value);
                }
            }
        }

        #endregion


        public override void Save()
        {
            // The base store is saved first; if it throws, the processing store is not saved.
            base.Save();
            processingSettings.Save();
        }

        public override void Reload()
        {
            // Reloading both stores keeps the film pack flag in step with the other settings when
            // changes are discarded.
            base.Reload();
            processingSettings.Reload();
        }
    }
}
