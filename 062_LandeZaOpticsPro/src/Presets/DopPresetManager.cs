/*
 * Resolves which preset a newly loaded image starts from. The constructor first fills any empty
 * RAW or RGB default preset name in the UI settings with the English "Preset_Default" resource
 * string. It then calls Init on the shared PresetManager and looks up the no-correction, default,
 * RAW and RGB presets by name. Last, it subscribes to the settings change events so the RAW and
 * RGB presets are looked up again whenever their names change. GetDefaultPresetFromMetadata
 * chooses among the loaded presets from an image's metadata.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;

using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.PresetManager;

using PelveNex.CorrectionEngine.Collection;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Presets
{
    /// <summary>
    /// Shared creation policy gives one instance per container, so the constructor's loading and
    /// event subscriptions run once there.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopPresetManager : IPresetManager
    {
        /// <summary>
        /// Holds the default RAW and RGB preset names and raises the events that replace them.
        /// </summary>
        private readonly IUISettings uiSettings;

        [ImportingConstructor]
        public DopPresetManager(IUISettings uiSettings)
        {
            if (uiSettings == null)
            {
                throw new ArgumentNullException("uiSettings");
            }

            this.uiSettings = uiSettings;

            // Runs before LoadAllPresets, which reads these names and so never sees them empty.
            this.InitDefaultRawAndRGBPresets();

            LandeZa.OpticsPro.PresetManager.PresetManager presetManager = LandeZa.OpticsPro.PresetManager.PresetManager.SharedPresetManager;
            // Init is called on the shared manager before LoadPreset asks it for any preset by
            // name.
            presetManager.Init();

            this.LoadAllPresets();
            this.SubscribeUISettingsEvents();
        }

        #region IPresetManager implementation

        public IPreset DefaultPreset { get; internal set; }

        public IPreset DefaultPresetForRawImages { get; internal set; }

        public IPreset DefaultPresetForRgbImages { get; internal set; }

        public IPreset NoCorrectionPreset { get; internal set; }

        public ICorrectionSettings DeserializeCorrectionSettings(string storeSettings)
        {
            // If FromLuaString returns null, an empty dictionary is used so settings are still
            // built; the second CorrectionSettings argument is passed as null.
            var dict = Dictionary.FromLuaString(storeSettings) ?? new Dictionary();
            return new CorrectionSettings(dict, null);
        }

        #endregion

        #region IPresetService API

        /// <summary>
        /// Images created by LandeZa, or with none of the EXIF fields checked by HasExif, get the
        /// no-correction preset; RAW images get the RAW default; all others get the RGB default.
        /// For example, a camera JPEG with Maker set and IsRaw false gets
        /// DefaultPresetForRgbImages.
        /// </summary>
        public IPreset GetDefaultPresetFromMetadata(IDopMetadataHolder metadataHolder)
        {
            if (metadataHolder == null)
            {
                throw new ArgumentNullException("metadataHolder");
            }

            var metadata = metadataHolder.Metadata;
            if (metadata == null)
            {
                throw new ArgumentException("metadataHolder contains no metadata");
            }

            IPreset defaultPreset;
            if (metadata.IsCreatedByLandeZa || !metadata.HasExif())
            {
                defaultPreset = this.NoCorrectionPreset;
            }
            else if (metadata.IsRaw)
            {
                defaultPreset = this.DefaultPresetForRawImages;
            }
            else
            {
                defaultPreset = this.DefaultPresetForRgbImages;
            }

            // A default whose lookup found nothing falls back to the no-correction preset, which
            // can itself be null.
            if (defaultPreset == null)
            {
                defaultPreset = this.NoCorrectionPreset;
            }

            return defaultPreset;
        }

        #endregion

        /// <summary>
        /// Returns null when there is no shared manager; otherwise returns whatever GetPreset gives
        /// for the name.
        /// </summary>
        private IPreset LoadPreset(string presetName)
        {
            LandeZa.OpticsPro.PresetManager.PresetManager pm = LandeZa.OpticsPro.PresetManager.PresetManager.SharedPresetManager;
            if (pm != null)
            {
                return pm.GetPreset(presetName);
            }

            return null;
        }

        private void InitDefaultRawAndRGBPresets()
        {
            if (string.IsNullOrEmpty(this.uiSettings.DefaultRAWPreset))
            {
                // The resource is read with the English culture, so the stored name does not
                // depend on the UI language.
                string defaultPresetName = Resources.ResourceManager.GetString("Preset_Default", new CultureInfo("en"));
                this.uiSettings.DefaultRAWPreset = defaultPresetName;
            }

            if (string.IsNullOrEmpty(this.uiSettings.DefaultRGBPreset))
            {
                string defaultPresetName = Resources.ResourceManager.GetString("Preset_Default", new CultureInfo("en"));
                this.uiSettings.DefaultRGBPreset = defaultPresetName;
            }
        }

        private void LoadAllPresets()
        {
            // Read with the English culture, like the default preset name above.
            string noCorrectsionPresetName = Resources.ResourceManager.GetString("Preset_NoCorrection", new CultureInfo("en"));
            this.NoCorrectionPreset = this.LoadPreset(noCorrectsionPresetName);

            // An empty name is passed to GetPreset as it is.
            this.DefaultPreset = this.LoadPreset(string.Empty);
            this.DefaultPresetForRawImages = this.LoadPreset(this.uiSettings.DefaultRAWPreset);
            this.DefaultPresetForRgbImages = this.LoadPreset(this.uiSettings.DefaultRGBPreset);
        }

        private void SubscribeUISettingsEvents()
        {
            // Each handler loads the preset for the new name, keeping the RAW and RGB properties
            // in step with the settings.
            this.uiSettings.DefaultRawPresetChanged += this.DefaultRawPresetChanged;
            this.uiSettings.DefaultRGBPresetChanged += this.DefaultRGBPresetChanged;
        }

        private void DefaultRawPresetChanged(string rawPreset)
        {
            this.DefaultPresetForRawImages = this.LoadPreset(rawPreset);
        }

        private void DefaultRGBPresetChanged(string rgbPreset)
        {
            this.DefaultPresetForRgbImages = this.LoadPreset(rgbPreset);
        }
    }

    /// <summary>
    /// Metadata counts as having EXIF when at least one of six camera fields is non-null. When all
    /// six are null the result is false, and GetDefaultPresetFromMetadata then picks the
    /// no-correction preset.
    /// </summary>
    public static class MetadataHasExifExtension
    {
        public static bool HasExif(this IDOPMetadata metadata)
        {
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            return metadata.Maker != null
                || metadata.Body != null
                || metadata.ISO != null
                || metadata.ExposureTime != null
                || metadata.Aperture != null
                || metadata.FocalLength != null;
        }
    }
}
