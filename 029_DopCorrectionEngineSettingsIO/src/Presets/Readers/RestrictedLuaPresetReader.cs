using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Lua;
using System.Lua.Serialization;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZaActivation;
using PelveNex.Extensibility;
using DopCorrectionEngine.Settings.IO.Log;

namespace DopCorrectionEngine.Settings.IO.Presets.Readers
{
  /// <summary>
  /// Implementation of <see cref="IPresetReader"/> to read presets as lua files with extension .preset.
  /// It restricts the preset content in accordance to the product license.
  /// </summary>
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class RestrictedLuaPresetReader : IPresetReader
  {
    private readonly IPresetRestriction presetRestriction;

    /// <summary>
    /// Initializes a new instance of the <see cref="RestrictedLuaPresetReader"/> class.
    /// </summary>
    /// <param name="presetRestriction">The preset restriction.</param>
    /// <exception cref="System.ArgumentNullException">presetRestriction</exception>
    [ImportingConstructor]
    public RestrictedLuaPresetReader(IPresetRestriction presetRestriction)
    {
      if (presetRestriction == null)
      {
        throw new ArgumentNullException("presetRestriction");
      }

      this.presetRestriction = presetRestriction;
    }

    /// <summary>
    /// Gets the extension supported by this reader.
    /// </summary>
    /// <value>
    /// The supported extension.
    /// </value>
    public string SupportedExtension
    {
      get { return ".preset"; }
    }
    
    /// <summary>
    /// Reads the specified <see cref="IPreset" /> from a file.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>
    /// The read <see cref="IPreset" /> instance. The <see cref="IPreset" /> settings are restricted to the current LandeZa OpticsPro product type and edition.
    /// </returns>
    public IPreset ReadFromFilePath(string filePath)
    {
      // Return if file extension is not supported
      if (!string.IsNullOrEmpty(filePath) && Path.GetExtension(filePath) == SupportedExtension)
      {
        try
        {
          using (var stream = new StreamReader(filePath))
          {
            // Restriction filtering happens inside, so a withheld preset also gets no storage path
            // and null is returned.
            LuaPreset preset = InternalReadFromStream(stream);
            if (preset != null)
              preset.StoragePath = filePath;

            return preset;
          }
        }
        catch (Exception ex)
        {
          // Failed to read preset
          PelveNex.Logger.Extension.Log.Helper.Preset().Debug(ex, "Unable to parse preset '{0}'.", filePath);
        }
      }

      return null;
    }

    /// <summary>
    /// Reads the specified <see cref="IPreset"/> from a <see cref="StreamReader"/>.
    /// The settings are restricted using the product edition read from the LUA stream.
    /// </summary>
    /// <param name="stream">The steam to read the settings from.</param>
    /// <returns>
    /// The read <see cref="IPreset"/> instance. 
    /// </returns>
    public IPreset ReadFromStream(StreamReader stream)
    {
      return InternalReadFromStream(stream);
    }

    private LuaPreset InternalReadFromStream(StreamReader stream)
    {
      // A null stream returns null rather than throwing, unlike LuaPresetReader.
      if (stream != null)
      {
        try
        {
          RestrictedLuaPreset restrictedPreset;

          using (var reader = LuaReader.Create(stream))
          {
            // No header check is made first; a stream of another format fails here and is logged
            // at debug level.
            restrictedPreset = LuaSerializer.Deserialize<RestrictedLuaPreset>(reader, "RestrictedPreset");
          }

          // Return restricted preset if at least one required product is allowed.
          if (restrictedPreset.RequiredProducts.Any(p => presetRestriction.IsPresetAllowed(p.ProductName, p.ProductEdition)))
          {
            return restrictedPreset.Preset;
          }
        }
        catch (Exception ex)
        {
          // Failed to read preset
          PelveNex.Logger.Extension.Log.Helper.Preset().Debug(ex, "Unable to parse preset.");
        }
      }

      return null;
    }
  }
}
