/*
 * Wraps correction settings as a preset stored in a file under the application's presets folder,
 * and derives its unique name and category from where that file sits relative to that folder.
 * SavePreset builds a preset for the given settings, points it at a file name inside the presets
 * folder, deletes any existing file there and writes the preset with the Lua serializer under the
 * name "Preset". Only Version and Settings lack the LuaIgnore mark. The presets folder path comes
 * from a module fetched once through the service locator when the type initializes.
 */
namespace DopCorrectionEngine.Settings.IO.Presets
{
  using System;
  using System.IO;
  using System.Lua;
  using System.Lua.Serialization;
  using LandeZa.OpticsPro.CorrectionEngine.Settings;
  using LandeZa.OpticsPro.Interfaces;
  using LandeZa.OpticsPro.Interfaces.Sidecars;
  using DopCorrectionEngine.Settings.IO.Log;
  using PelveNex.Extensibility;
  using PelveNex.Logger.Extension;

  public class DopPreset : IPreset
  {
    private static readonly IApplicationPaths ApplicationPaths =
      Services.Helper.ServiceLocator().GetModule<IApplicationPaths>();

    /// <summary>
    /// Computed on the first Category read and then cached, so StoragePath must already be set by
    /// then. Later path changes are not reflected.
    /// </summary>
    private readonly Lazy<string> category;
    private readonly string version = "11.0";

    /// <summary>
    /// The given settings are wrapped in a new PresetCorrectionSettings, which becomes both
    /// Settings and CorrectionSettings.
    /// </summary>
    public DopPreset(ICorrectionSettings correctionSettings, bool isSystem)
    {
      this.Settings = new PresetCorrectionSettings(correctionSettings);
      IsSystem = isSystem;
      this.category = new Lazy<string>(() => GenerateCategory(this));
    }

    /// <summary>
    /// The version stays "11.0" unless a non-empty presetVersion is given. Presets made through
    /// this constructor are never system presets.
    /// </summary>
    public DopPreset(ICorrectionSettings correctionSettings, string presetVersion = null)
      : this(correctionSettings, false)
    {
      if (!string.IsNullOrEmpty(presetVersion))
      {
        this.version = presetVersion;
      }
    }

    public string Version
    {
      get
      {
        return this.version;
      }
    }

    [LuaIgnore]
    public bool IsSystem { get; private set; }

    [LuaIgnore]
    public int DisplayOrder { get; private set; }

    [LuaIgnore]
    public string DisplayName { get; private set; }

    [LuaIgnore]
    public string Description { get; private set; }

    [LuaIgnore]
    public string StoragePath { get; private set; }

    [LuaIgnore]
    public string UniqueName
    {
      get
      {
        return GenerateUniqueName(this);
      }
    }
    
    [LuaIgnore]
    public string Category
    {
      get
      {
        return this.category.Value;
      }
    }

    [LuaIgnore]
    public ICorrectionSettings CorrectionSettings 
    {
      get
      {
        return this.Settings;
      }
    }

    [LuaIgnore]
    public IDopItem AssociatedItem { get { return null; } }

    [LuaIgnore]
    public ICorrectionSettings SourceSettings { get { return this.CorrectionSettings; } }

    public CorrectionSettings Settings { get; set; }

    internal static string GenerateCategory(IPreset preset)
    {
      if (preset == null)
      {
        throw new ArgumentNullException("preset");
      }

      // The presets folder prefix is cut from the file's directory. Example: with presets folder
      // C:\P and file C:\P\Portrait\a.preset, the directory C:\P\Portrait becomes "\Portrait", and
      // the leading separator is dropped below to give "Portrait". A file directly in C:\P leaves
      // an empty string and yields null.
      var categoryPresetPath = Path.GetDirectoryName(preset.StoragePath).Substring(ApplicationPaths.PresetsPath.Length);
      if (!string.IsNullOrEmpty(categoryPresetPath))
      {
        return categoryPresetPath.Substring(1);
      }

      return null;
    }

    internal static string GenerateUniqueName(IPreset preset)
    {
      if (preset == null)
      {
        throw new ArgumentNullException("preset");
      }

      // The prefix and one separator are removed. Example: C:\P\Portrait\a.preset under C:\P gives
      // "Portrait\a.preset". A path no longer than the folder path is returned whole.
      if (preset.StoragePath.Length > ApplicationPaths.PresetsPath.Length)
      {
        return preset.StoragePath.Substring(ApplicationPaths.PresetsPath.Length + 1);
      }

      return preset.StoragePath;
    }

    internal static bool SavePreset(ICorrectionSettings settings, string fileName)
    {
      if (settings == null)
      {
        throw new ArgumentNullException("settings");
      }

      // The presetVersion argument is omitted, so the saved preset carries version "11.0".
      var preset = new DopPreset(settings);
      preset.StoragePath = Path.Combine(ApplicationPaths.PresetsPath, fileName);

      // Only the presets folder itself is checked. When it is missing, false is returned before
      // anything is deleted or written.
      if (!Directory.Exists(ApplicationPaths.PresetsPath))
      {
        return false;
      }

      // An existing file is deleted first. If the delete fails, the error is logged on the Sidecar
      // logger and false is returned, leaving the old file in place.
      if (File.Exists(preset.StoragePath))
      {
        try
        {
          File.Delete(preset.StoragePath);
        }
        catch (System.Exception ex)
        {
          Log.Helper.Sidecar().Warn(ex, "Unable to delete preset : {0}", preset.StoragePath);
          return false;
        }
      }

      // Exceptions raised while opening or writing the file are not caught here and reach the
      // caller.
      using (var w = new StreamWriter(preset.StoragePath))
      {
        using (var lw = LuaWriter.Create(w))
        {
          LuaSerializer.Serialize(lw, "Preset", preset);
        }
      }

      return true;
    }
  }
}
