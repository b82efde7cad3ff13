/*
 * Holds one correction preset's metadata and resolves its display name and description from
 * LocalizedInfo, a dictionary keyed by culture whose entries map property names to text. Lookup
 * uses the current thread's neutral UI culture, then falls back to "en", then to an empty string.
 * CorrectionSettings lazily wraps Settings in a PresetCorrectionSettings once, under a lock, and
 * SourceSettings returns that same wrapper. UniqueName and Category are computed by DopPreset from
 * this instance.
 */
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using System;
using System.Collections.Generic;
using System.Lua.Serialization;
using System.Threading;

namespace DopCorrectionEngine.Settings.IO.Presets.Readers
{
    public class Preset : IPreset, ICustomizeContextSource
    {
        /// <summary>
        /// Culture key that FetchLocalizedString uses when the current neutral culture has no entry
        /// in localizedInfo.
        /// </summary>
        private readonly String defaultCultureName = "en";
        private Dictionary<String, Dictionary<String, String>> localizedInfo = new Dictionary<String, Dictionary<String, String>>();
        #region IPreset
        public string Version
        {
            get;
            internal set;
        }
        public Boolean IsSystem
        {
            get;
            internal set;
        }
        public Int32 DisplayOrder
        {
            get;
            internal set;
        }
        [LuaIgnore]
        public String DisplayName
        {
            get { return FetchLocalizedString("DisplayName"); }
        }
        [LuaIgnore]
        public String Description
        {
            get { return FetchLocalizedString("Description"); }
        }
        [LuaIgnore]
        public string StoragePath
        {
            get;
            set;
        }
        [LuaIgnore]
        public String UniqueName
        {
            get { return DopPreset.GenerateUniqueName(this); }
        }
        public Dictionary<String, Dictionary<String, String>> LocalizedInfo
        {
            get
            {
                return localizedInfo;
            }
            set
            {
                // The copy constructor copies only the outer dictionary, so adding or removing
                // cultures in the caller's dictionary later does not affect this preset, but the
                // inner dictionaries are still shared with the caller.
                localizedInfo = new Dictionary<string, Dictionary<string, string>>(value);
            }
        }
        private PresetCorrectionSettings presetSettings;

        [LuaIgnore]
        public ICorrectionSettings CorrectionSettings
        {
            get {
                // The lock makes concurrent first reads build a single wrapper. The wrapper
                // captures Settings as it is at first access, so a later assignment to Settings
                // does not replace it.
                lock(this) {
                    if(presetSettings == null) {
                        presetSettings = new PresetCorrectionSettings(Settings);
                    }
                }
                return presetSettings;
            }
        }

        public CorrectionSettings Settings { get; set; }

        #region private
        private string GetCurrentNeutralCulture()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            // a specific culture, for instance fr-BE, falls back to
            // its neutral culture Parent, here fr.
            if (!culture.IsNeutralCulture)
            {
                culture = culture.Parent;
            }
            return culture.Name;
        }

        private String FetchLocalizedString(String propertyName)
        {
            var neutralCulture = GetCurrentNeutralCulture();

            Dictionary<String, String> localizedDict;

            // For a UI culture of fr-BE the key is "fr". If there is no "fr" entry, the "en"
            // dictionary is used, and if neither exists the result is an empty string.
            if (!localizedInfo.TryGetValue(neutralCulture, out localizedDict) &&
                !localizedInfo.TryGetValue(defaultCultureName, out localizedDict))
            {
                return string.Empty;
            }

            String localizedStr;

            // Once a culture dictionary is found, a missing property name returns an empty string
            // rather than retrying with the "en" dictionary.
            if (!localizedDict.TryGetValue(propertyName, out localizedStr))
            {
                return String.Empty;
            }
            return localizedStr;
        }
        #endregion
        /// <summary>
        /// A preset is not tied to an item, so this is always null.
        /// </summary>
        [LuaIgnore]
        public IDopItem AssociatedItem { get { return null; } }
        #endregion

        [LuaIgnore]
        public ICorrectionSettings SourceSettings
        {
            // Returns the same lazily created wrapper as CorrectionSettings.
            get { return CorrectionSettings; }
        }

        [LuaIgnore]
        public string Category
        {
            get { return DopPreset.GenerateCategory(this); }
        }

        /// <summary>
        /// A preset has no rotation, so this is never raised.
        /// </summary>
        public event Action RotationChanged { add { } remove { } }
    }
}
