/*
 * Wraps a preset for the preset manager, pairing it with a name, optional localisations, a
 * property source, a format version and a dynamic flag. Read-only state comes from the wrapped
 * preset's system flag and the dynamic flag. Saving and reading go through the IPresetService
 * obtained from the service locator. The nested CustomPreset is the in-memory preset used for user
 * copies and renames. Duplicating with cloning creates one from the source preset, while
 * duplicating without cloning shares the source's localisations and property source.
 */
using System;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.Extensibility;
using PelveNex.PropertySources;

namespace LandeZa.OpticsPro.PresetManager
{
    public class PresetDataObject
    {
        IPreset preset;
        private string m_name;
        private LocalizedInformation m_localisations;

        private PropertySource propertySource = new PropertySource();
        /// <summary>
        /// Every new object starts at version 6.0; the copy constructor carries the source's
        /// version over instead.
        /// </summary>
        private const double CurrentPresetVersion = 6.0;
        private double presetVersion = CurrentPresetVersion;
        private bool _isDynamic;
        protected int m_iPriority;

        public void DumpLocalisation()
        {
            if (m_localisations != null)
            {
                m_localisations.Clear();
            }
            m_localisations = null;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;

                // Keeps a CustomPreset's DisplayName in step with this name; other preset types
                // keep their own display name.
                if (preset is CustomPreset)
                {
                    ((CustomPreset)preset).DisplayName = value;
                }
            }
        }

        public string LocalizedName
        {
            get
            {
                // System presets with a non-empty display name show that name; user presets and
                // presets without one fall back to Name.
                if (preset != null && preset.IsSystem && !string.IsNullOrEmpty(preset.DisplayName))
                {
                    return preset.DisplayName;
                }
                return Name;
            }
        }

        public IPreset Preset
        {
            get
            {
                return preset;
            }
        }

        public string ToolTip
        {
            get
            {
                // Expects a preset to be set; the tooltip comes from the preset's description, not
                // from the localisations.
                return preset.Description;
            }
        }

        public PropertySource Property_Source
        {
            get
            {
                return propertySource;
            }
            set
            {
                propertySource = value;
            }
        }

        public double PresetVersion
        {
            get
            {
                return presetVersion;
            }
            set
            {
                presetVersion = value;
            }
        }

        public CustomPreset.CustomPresetType PresetType
        {
            get
            {
                var customPreset = preset as CustomPreset;
                if (customPreset != null)
                {
                    return customPreset.PresetType;
                }
                return CustomPreset.CustomPresetType.Undefined;
            }
        }

        public bool IsDynamic
        {
            get { return _isDynamic; }
        }

        public bool IsReadOnly
        {
            get
            {
                return preset.IsSystem;
            }
        }

        public bool IsPresetReadOnly
        {
            get
            {
                return this.IsDynamic || this.IsReadOnly;
            }
        }


        public PresetDataObject(string i_strName)
        {
            m_name = i_strName;
        }

        public int Priority
        {
            get
            {
                // Without a preset the priority is -1, apart from CustomPreset's DisplayOrder
                // values of 0 for system and 1 for user presets.
                if (preset == null)
                {
                    return -1;
                }
                return preset.DisplayOrder;
            }
        }

        public bool SaveToFile(string i_strPath)
        {
            //check if the preset is modifiable

            if (_isDynamic)
            {
                // Dynamic presets are never written to disk.
                return false;
            }

            if (string.IsNullOrEmpty(i_strPath))
            {
                return false;
            }
            IPresetService presetStorage = Services.Helper.ServiceLocator().GetService<IPresetService>();

            // With no preset there is nothing to write and true is returned; otherwise the result
            // is whatever the preset service's SavePreset returns.
            return preset == null ? true : presetStorage.SavePreset(preset.CorrectionSettings, i_strPath);
        }

        public bool ReadPresetFromFile(string i_strPath)
        {
            IPresetService presetStorage = Services.Helper.ServiceLocator().GetService<IPresetService>();

            if (preset != null && !preset.IsSystem)
            {
                // Only an existing user preset is replaced by the file's contents. System presets
                // and a missing preset are left unchanged, and true is returned in every case.
                preset = presetStorage.ReadFromFile(i_strPath);
            }

            return true;
        }

        public PresetDataObject(string strName, IPreset preset)
            : this(strName)
        {
            this.preset = preset;
        }

        public PresetDataObject(PresetDataObject aPresetDataObject, bool clonePresetDataObject, bool? i_isReadOnly)
            : this(aPresetDataObject.m_name)
        {
            if (m_localisations != null)
            {
                m_localisations.Clear();
            }
            m_localisations = null;
            if (clonePresetDataObject)
            {
                // Cloning builds a user CustomPreset from the source preset's settings, with a
                // null description and the source's StoragePath. The new object keeps its own
                // fresh PropertySource, gets no localisations and is never dynamic.
                preset = new CustomPreset(aPresetDataObject.preset, aPresetDataObject.m_name);
                _isDynamic = false;
            }
            else
            {
                // Without cloning, the localisations and property source are the same instances as
                // the source's, so changes through either object are visible in both.
                m_localisations = aPresetDataObject.m_localisations;
                propertySource = aPresetDataObject.propertySource;
                _isDynamic = aPresetDataObject.IsDynamic;
            }
            presetVersion = aPresetDataObject.presetVersion;
        }

        public virtual PresetDataObject Duplicate(bool clonePresetDataObject, bool? i_isReadOnly)
        {
            return new PresetDataObject(this, clonePresetDataObject, i_isReadOnly);
        }

        public void Rename(string newFilePath)
        {
            // For "C:\Presets\Warm.preset" the name becomes "Warm". A CustomPreset then also gets
            // the full path as its storage path, so its StoragePath and UniqueName follow the
            // file.
            Name = Path.GetFileNameWithoutExtension(newFilePath);

            if (Preset is CustomPreset)
            {
                var lCustomPreset = (CustomPreset)Preset;
                lCustomPreset.Rename(newFilePath);
            }
        }

        public class CustomPreset : IPreset
        {
            public CustomPreset(string displayName, string description, ICorrectionSettings settings, CustomPresetType type, string storagePath = null)
            {
                DisplayName = displayName;
                Description = description;
                CorrectionSettings = settings;
                // Every type except User marks the preset as system, so Undefined, System and
                // Nocorrection presets are all read-only through the wrapper.
                IsSystem = !(type == CustomPresetType.User);
                PresetType = type;
                this.storagePath = storagePath;
            }

            public CustomPreset(IPreset preset, string displayName)
                : this(preset, displayName, null, false, preset.StoragePath)
            { }

            public CustomPreset(IPreset preset, string displayName, string description, bool isSystem, string storagePath = null)
            {
                DisplayName = displayName;
                Description = description;
                // Stores the result of Clone() rather than the source preset's settings object.
                // PresetType is not set here and stays Undefined.
                CorrectionSettings = preset.CorrectionSettings.Clone();
                IsSystem = isSystem;
                this.storagePath = storagePath;
            }

            string storagePath;

            public string Version { get { return "1.0"; } }

            public bool IsSystem
            {
                get;
                private set;
            }
            public int DisplayOrder
            {
                get
                {
                    // System presets order before user presets.
                    return IsSystem ? 0 : 1;
                }
            }

            public CustomPresetType PresetType
            {
                get;
                private set;
            }

            public string DisplayName
            {
                get; internal set;
            }

            public string Description
            {
                get; private set;
            }
            public string StoragePath
            {
                get
                {
                    // Without an explicit storage path the display name stands in, so UniqueName
                    // then equals DisplayName.
                    return storagePath != null ? storagePath : DisplayName;
                }
            }

            public string Category { get { return null; } }

            public string UniqueName
            {
                get { return StoragePath; }
            }

            public ICorrectionSettings CorrectionSettings
            {
                get;
                private set;
            }

            public void Rename(string newFilePath)
            {
                DisplayName = Path.GetFileNameWithoutExtension(newFilePath);
                storagePath = newFilePath;
            }

            public enum CustomPresetType
            {
                Undefined = 0,
                System,
                Nocorrection,
                User
            }
        }
    }
}
