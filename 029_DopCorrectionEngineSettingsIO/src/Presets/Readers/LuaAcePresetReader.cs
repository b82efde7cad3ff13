using System;
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using DopCorrectionEngine.Settings.IO.Log;

namespace DopCorrectionEngine.Settings.IO.Presets.Readers
{
  /// <summary>
  /// <para>Implements a LUA preset reader for files with .preset extension.</para>
  /// </summary>
  /// <preliminary>This class is preliminary and may change.</preliminary>
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class LuaAcePresetReader : IPresetReader
  {
    #region IPresetReader

    /// <summary>
    /// Gets the supported extension.
    /// </summary>
    /// <preliminary>This property is preliminary and may change.</preliminary>
    /// <value>
    /// The supported extension.
    /// </value>
    public string SupportedExtension
    {
      get { return ".preset"; }
    }

    /// <summary>
    /// Reads the preset in the specified file.
    /// </summary>
    /// <preliminary>This method is preliminary and may change.</preliminary>
    /// <param name="filePath">Path of the file to read.</param>
    /// <returns>
    ///     <para>The preset read.</para>
    /// </returns>
    public IPreset ReadFromFilePath(string filePath)
    {
      try
      {
        // Any parse failure is logged as a warning and yields null, so one bad file does not stop
        // a batch load.
        var dictionary = Dictionary.FromLuaFile(filePath);
        // A Lua preset ("Preset = { ... }") or a restricted one also reads as Lua data: they are
        // left to their own readers (which check the licence), whatever order the readers come in.
        if (dictionary != null && !dictionary.ContainsKey("Preset") && !dictionary.ContainsKey("RestrictedPreset"))
        {
          // The resulting preset gets no storage path and no name from the file, unlike the
          // LuaPresetReader result.
          return new DopPreset(new CorrectionSettings(dictionary, null), null);
        }
      }
      catch (Exception ex)
      {
        // Failed to read preset
        PelveNex.Logger.Extension.Log.Helper.Preset().Warn(ex, "Unable to parse preset '{0}'.", filePath);
      }

      return null;
    }

    /// <summary>
    /// Reads the preset in the stream.
    /// </summary>
    /// <preliminary>This method is preliminary and may change.</preliminary>
    /// <param name="stream">Streams where to read.</param>
    /// <returns>
    ///     <para>The preset read.</para>
    /// </returns>
    public IPreset ReadFromStream(StreamReader stream)
    {
      try
      {
        // Reads from the underlying stream and skips the StreamReader's buffer, so the stream is
        // expected to be at the start with nothing already buffered.
        var dictionary = Dictionary.FromLuaStream(stream.BaseStream);
        if (dictionary != null && !dictionary.ContainsKey("Preset") && !dictionary.ContainsKey("RestrictedPreset"))
        {
          return new DopPreset(new CorrectionSettings(dictionary, null), null);
        }
      }
      catch (Exception ex)
      {
        // Failed to read preset
        PelveNex.Logger.Extension.Log.Helper.Preset().Warn(ex, "Unable to parse preset");
      }

      return null;
    }

    #endregion
  }
}
