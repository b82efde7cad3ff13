using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Lua;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.Extensibility;
using System.Lua.Serialization;
using DopCorrectionEngine.Settings.IO.Log;

namespace DopCorrectionEngine.Settings.IO.Presets.Readers
{
  /// <summary>
  /// Implementation of <see cref="IPresetReader"/> to read presets as lua files with extension .preset.
  /// </summary>
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class LuaPresetReader : IPresetReader
  {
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
    /// Determines whether the specified stream is valid. The verification is done by searching for the specified <paramref name="header"/>.
    /// </summary>
    /// <param name="stream">The stream to check.</param>
    /// <param name="header">The preset expected header</param>
    /// <returns>
    ///   <c>true</c> if the specified stream reader is valid; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsValidHeader(StreamReader stream, string header)
    {
      // Position and buffered data are both reset, because the StreamReader may already hold bytes
      // past the stream position.
      stream.BaseStream.Position = 0; // Reset the stream position before reading it
      stream.DiscardBufferedData();
      var firstLine = stream.ReadLine();
      // Rewinds again so the Lua reader sees the whole file, header line included.
      stream.BaseStream.Position = 0; // Reset the stream position for further reading
      stream.DiscardBufferedData();

      // Ordinal-by-culture prefix match; an empty file gives a null line and is rejected.
      return firstLine != null && firstLine.StartsWith(header);
    }

    /// <summary>
    /// Reads the specified <see cref="IPreset"/> from a file.
    /// </summary>
    /// <param name="filePath">Path of the file to read.</param>
    /// <returns>
    /// The read <see cref="IPreset"/> instance.
    /// </returns>
    public IPreset ReadFromFilePath(string filePath)
    {
      // Return if file extension is not supported
      bool supportsFile = !string.IsNullOrEmpty(filePath) && string.Compare(Path.GetExtension(filePath), SupportedExtension, true) == 0;
      // Extension check is case-insensitive here, so ".PRESET" is accepted.
      if (!supportsFile)
      {
        return null;
      }

      try
      {
        using (var stream = new StreamReader(filePath))
        {
          IPreset preset = ReadFromStream(stream);

          if (preset != null)
            ((LuaPreset)preset).StoragePath = filePath;

          return preset;
        }
      }
      catch (Exception ex)
      {
        // Failed to read preset
        PelveNex.Logger.Extension.Log.Helper.Preset().Debug(ex, "Unable to parse preset '{0}'.", filePath);

        return null;
      }
    }

    /// <summary>
    /// Reads the specified <see cref="IPreset" /> from a <see cref="StreamReader" />.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns>
    /// The read <see cref="IPreset" /> instance.
    /// </returns>
    public IPreset ReadFromStream(StreamReader stream)
    {
      // Throws rather than returning null, unlike the parse failures below, which are logged at
      // debug level and give null.
      if (stream == null)
        throw new ArgumentNullException("stream");

      const string presetHeader = "Preset";

      // A missing "Preset" header returns null without logging, letting other readers for the same
      // extension try the file.
      if (!IsValidHeader(stream, presetHeader))
      {
        return null;
      }

      try
      {
        LuaPreset preset = null;

        using (var reader = LuaReader.Create(stream))
        {
          // The header name passed here must match the one checked above for the root table to be
          // found.
          preset = LuaSerializer.Deserialize<LuaPreset>(reader, presetHeader);
        }

        return preset;
      }
      catch (Exception ex)
      {
        // Failed to read preset
        PelveNex.Logger.Extension.Log.Helper.Preset().Debug(ex, "Unable to parse preset.");

        return null;
      }
    }
  }
}
