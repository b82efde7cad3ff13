using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Lua.Serialization;
using System.Threading;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;

namespace DopCorrectionEngine.Settings.IO.Presets
{
  /// <summary>
  /// <para>Represents a LUA file preset.</para>
  /// </summary>
  /// <preliminary>This class is preliminary and may change.</preliminary>
  public class LuaPreset : IPreset
  {
    #region Private Fields

    /// <summary>
    /// Replaced as a whole by the LocalizedInfo setter, which copies the outer dictionary; the
    /// inner per-locale dictionaries stay shared with the caller.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> localizedInfo = new Dictionary<string, Dictionary<string, string>>();
    private readonly Lazy<string> category;
    private PresetCorrectionSettings presetSettings;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="LuaPreset"/> class.
    /// </summary>
    public LuaPreset()
    {
      // Lazy so the category is computed on first read, after deserialization has filled the
      // properties it may depend on, and then kept for the life of the instance.
      category = new Lazy<string>(() => DopPreset.GenerateCategory(this));
    }

    #region IPreset Interface

    /// <summary>
    /// Gets or sets the version of the preset.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    public string Version { get; internal set; }

    /// <summary>
    /// Gets or sets a value indicating whether this preset is a system preset.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    public bool IsSystem { get; internal set; }

    /// <summary>
    /// Gets the display order.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    /// <value>
    /// The display order.
    /// </value>
    public int DisplayOrder { get; internal set; }

    /// <summary>
    /// Gets the name of the presets.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    [LuaIgnore]
    public string DisplayName
    {
      get
      {
        // An empty localized name falls back to the file name without extension, e.g.
        // "C:\p\Warm.preset" gives "Warm"; with StoragePath null this yields null.
        string displayName = FetchLocalizedString("DisplayName");
        return string.IsNullOrEmpty(displayName) ? Path.GetFileNameWithoutExtension(StoragePath) : displayName;
      }
    }

    /// <summary>
    /// Gets the description of the preset.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    [LuaIgnore]
    public string Description
    {
      get
      {
        return FetchLocalizedString("Description");
      }
    }

    /// <summary>
    /// Gets or sets the name of the file that contains this preset, if it has been read from any.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    [LuaIgnore]
    public string StoragePath { get; set; }
    
    #endregion

    /// <summary>
    /// Gets the preset unique name.
    /// </summary>
    /// <value>
    /// The preset unique name.
    /// </value>
    [LuaIgnore]
    public string UniqueName
    {
      // Recomputed on every read, unlike Category, so it follows later changes to the preset's
      // properties.
      get { return DopPreset.GenerateUniqueName(this); }
    }
    
    /// <summary>
    /// Gets the preset category.
    /// </summary>
    /// <value>
    /// The preset category.
    /// </value>
    [LuaIgnore]
    public string Category
    {
      get { return category.Value; }
    }
    
    /// <summary>
    /// Gets or sets the localized name and description of the preset.
    /// Maps the locales to a properties dictionary.
    /// Properties may include :
    /// - DisplayName : string
    /// - Description : string.
    /// </summary>
    /// <value>
    /// The localized name and description.
    /// </value>
    public Dictionary<string, Dictionary<string, string>> LocalizedInfo
    {
      get { return localizedInfo; }
      // Copies the outer map so later changes to the caller's dictionary do not alter this preset;
      // a null value throws ArgumentNullException.
      set { localizedInfo = new Dictionary<string, Dictionary<string, string>>(value); }
    }
    
    /// <summary>
    /// Gets the correction settings.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    [LuaIgnore]
    public ICorrectionSettings CorrectionSettings
    {
      get
      {
        // Locks on the instance so concurrent readers build the settings only once; outside code
        // locking the same preset shares this lock.
        lock (this)
        {
          if (presetSettings == null)
          {
            var version = Settings.Version;
            // Settings must already be set here; while it is still null, reading Settings.Version
            // throws NullReferenceException.
            if (Version == "7.0")
            {
              // Hack as 7.1 loaded settings missing.
              version = "1.0";
            }

            // Built once and cached; later changes to Settings or Version are not reflected.
            presetSettings = new PresetCorrectionSettings(Settings, version);
          }
        }

        return presetSettings;
      }
    }

    /// <summary>
    /// Gets or sets the settings of the preset.
    /// </summary>
    /// <value>
    /// The preset settings.
    /// </value>
    /// <remarks>
    /// This property is null until the preset is read.
    /// </remarks>
    public CorrectionSettings Settings { get; set; }

    /// <summary>
    /// Gets the associate item in the LandeZa OpticsPro library database.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    [LuaIgnore]
    public IDopItem AssociatedItem
    {
      get { return null; }
    }

    /// <summary>
    /// Acquires the source settings.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    /// <returns>
    ///     <para>A list of correction settings.</para>
    /// </returns>
    [LuaIgnore]
    public ICorrectionSettings SourceSettings
    {
      get { return CorrectionSettings; }
    }

    private string GetCurrentNeutralCulture()
    {
      var currentCulture = Thread.CurrentThread.CurrentUICulture;
      if (!currentCulture.IsNeutralCulture)
      {
        // A specific culture such as "fr-FR" becomes its neutral parent "fr", so locale keys are
        // expected as two-letter neutral names.
        currentCulture = currentCulture.Parent;
      }

      return currentCulture.Name;
    }

    private string FetchLocalizedString(string propertyName)
    {
      // Fetch localized properties with current culture and then english if not possible.
      // Other locales are not taken into account because of the preset categories are determined according to current UI culture.
      // Retrieving other locales can result in marking some localized names as untranslated.
      var currentCulture = GetCurrentNeutralCulture();

      // The current neutral culture is tried first, then "en"; if the culture entry exists but
      // lacks the property, English is not consulted and the result is empty.
      if (!localizedInfo.TryGetValue(currentCulture, out var localizedProperties) && !localizedInfo.TryGetValue("en", out localizedProperties))
      {
        return string.Empty;
      }

      if (!localizedProperties.TryGetValue(propertyName, out var localizedValue))
      {
        return string.Empty;
      }

      return localizedValue;
    }
  }
}
