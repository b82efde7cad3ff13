/*
 * Reads a Lua-serialized sidecar stored beside a source file into the plain Sidecar, Source,
 * InputItem and OutputItemRef classes. The stored version must lie inside the range a subclass
 * passes to the constructor, and UpgradeSidecar then lets that subclass adjust the result. Every
 * failure in ReadFromFileSource returns null rather than throwing. Parse errors are logged as
 * warnings, and out-of-range versions are logged as trace. SidecarExists and DeleteSideCar work
 * from a bare path using the same ".dop" naming rule.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Lua;
using System.Lua.Serialization;
using System.Runtime.InteropServices;
using DopCorrectionEngine.Settings.IO.Presets.Readers;
using DopCorrectionEngine.Settings.IO.Sidecars.Upgradable;
using LandeZaActivation;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
using PelveNex.DataBinding;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using DopCorrectionEngine.Settings.IO.Log;
using PostSharp.Extensibility;
using Version = System.Version;

namespace DopCorrectionEngine.Settings.IO.Sidecars.Readers
{
    public abstract class LuaSidecarReaderBase : ISidecarReader
    {
        /// <summary>
        /// Both bounds are inclusive and are used as given. The min bound is also reported as the
        /// reader's Version.
        /// </summary>
        protected LuaSidecarReaderBase(Version minCompatibilityVersion, Version maxCompatibilityVersion)
        {
            MinCompatibilityVersion = minCompatibilityVersion;
            MaxCompatibilityVersion = maxCompatibilityVersion;
        }

        /// <summary>
        /// Returns the version for this extension, which is the version for minimal sidecar supported.
        /// </summary>
        /// <value>The version of this reader.</value>
        /// <see cref="IModuleBase.Version"/>
        public Version Version
        {
            get { return MinCompatibilityVersion; }
        }

        /// <summary>
        /// Returns the extension supported by the reader
        /// </summary>
        /// <value>The extension supported by the reader</value>
        /// <see cref="ISidecarReader.SupportedExtension"/>
        public string SupportedExtension
        {
            get    { return ".dop"; }
        }

        protected Version MinCompatibilityVersion { get; private set; }

        protected Version MaxCompatibilityVersion { get; private set; }


        /// <summary>
        /// Read a sidecar from a file
        /// </summary>
        /// <param name="fileSource">The source whose sidecar is read.</param>        
        /// <returns> The corresponding sidecar </returns>
        public ISidecar ReadFromFileSource(IDopFileSource fileSource)
        {
            // Same naming rule as GetSidecarFilePath. For example, a.nef is paired with a.nef.dop.
            string sidecarPath = fileSource.FullPath + ".dop";

            try
            {
                // A missing file, or an exception while checking for it, gives null, which means
                // no sidecar.
                if (!File.Exists(sidecarPath))
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                using (var fs = CreateStream(sidecarPath))
                {
                    // The header is checked against the "Sidecar" root name before the Lua reader
                    // is created. A mismatch returns null without logging.
                    if (!LuaPresetReader.IsValidHeader(fs, "Sidecar"))
                    {
                        return null;
                    }

                    using (LuaReader luaReader = LuaReader.Create(fs))
                    {
                        var sidecar = LuaSerializer.Deserialize<Sidecar>(luaReader, "Sidecar");

                        // This version checking tests are done on purpose (do not remove them)
                        var version = new Version(sidecar.Version);
                        // Both bounds are inclusive. With min 11.0 and max 11.0, "11.0" passes,
                        // while "10.2" and "11.1" return null.
                        if (version < MinCompatibilityVersion || version > MaxCompatibilityVersion)
                        {
                            // skip sidecars presets if not supported version of sidecar
                            PelveNex.Logger.Extension.Log.Helper.Sidecar().Trace("Skipped sidecar '{0}' : version is not supported ({1}).", sidecarPath, sidecar.Version);
                            return null;
                        }
                        // Runs only for sidecars already inside the range. The base implementation
                        // leaves the object unchanged.
                        UpgradeSidecar(sidecar);
                        return sidecar;
                    }
                }
            }
            catch (Exception e)
            {
                PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(e, "Unable to parse sidecar '{0}'.", sidecarPath);
                return null;
            }
        }

        public bool SidecarExists(string filePath)
        {
            string sidecarFilePath = GetSidecarFilePath(filePath);
            // Checks for the file without opening or validating it.
            return File.Exists(sidecarFilePath);
        }


        /// <summary>
        /// Deletes the sidecar associated with this instance.
        /// </summary>
        public void DeleteSideCar(string sourcePath)
        {
            string sidecarPath = GetSidecarFilePath(sourcePath);
            try
            {
                // Failures are logged and not rethrown, so callers see no error if the delete
                // fails.
                File.Delete(sidecarPath);
            }
            catch (Exception e)
            {
                PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(e, "Could not delete sidecar {0}", sidecarPath);
            }  
        }

        /// <summary>
        /// Virtual so a subclass can supply the text stream from somewhere other than the file
        /// system.
        /// </summary>
        protected virtual StreamReader CreateStream(string fullPath)
        {
            return new StreamReader(fullPath);
        }

        protected virtual void UpgradeSidecar(Sidecar sidecar)
        {
        }

        private static string GetSidecarFilePath(string imagePath)
        {
            return imagePath + ".dop";
        }
    }


    /// <summary>
    /// The deserialization target for one input item. Outputs and CorrectionSettings are LuaIgnore
    /// aliases that return OutputItems and Settings.
    /// </summary>
    public class InputItem : IInputItem
    {
        public string Albums { get; internal set; }

        public DateTime CreationDate { get; internal set; }

        public DateTime ModificationDate { get; internal set; }

        public string Name { get; internal set; }

        [LuaIgnore]
        public IOutputItemRef[] Outputs
        {
            get { return OutputItems; }
        }

        public OutputItemRef[] OutputItems { get; internal set; }

        public int ProcessingStatus { get; set; }

        public int Rank { get; set; }

        public int Rotation { get; set; }

        [LuaIgnore]
        public ICorrectionSettings CorrectionSettings
        {
            get { return Settings; }
        }

        public int ShouldProcess { get; set; }

        public Guid Uuid { get; private set; }

        public LandeZa.OpticsPro.CorrectionEngine.Settings.CorrectionSettings Settings { get; private set; }

        public InputItem()
        {
        }
    }

    public class OutputItemRef : IOutputItemRef
    {
        public DateTime CreationDate { get; internal set; }

        public string Name { get; internal set; }

        public string[] OutputFormat { get; internal set; }

        public Guid Uuid { get; internal set; }
    }

    /// <summary>
    /// Version holds the stored text, which ReadFromFileSource parses and range-checks before
    /// returning the object.
    /// </summary>
    public class Sidecar : ISidecar
    {
        public string Software { get; internal set; }

        public DateTime Date { get; internal set; }

        [LuaIgnore]
        public ISource FileSource
        {
            get { return Source; }
        }

        public string Version { get; internal set; }

        public Source Source { get; internal set; }
    }

    /// <summary>
    /// Items holds the deserialized input items. InputItems returns the same array as IInputItem[].
    /// </summary>
    public class Source : ISource
    {
        public string CafId { get; internal set; }

        public InputItem[] Items { get; internal set; }

        [LuaIgnore]
        public IInputItem[] InputItems
        {
            get { return Items;  }
        }

        [LuaIgnore]
        public Guid Uuid { get; internal set; }
    }
}
