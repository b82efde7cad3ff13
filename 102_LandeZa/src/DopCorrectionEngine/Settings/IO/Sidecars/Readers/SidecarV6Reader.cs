/*
 * Reads an older-format settings sidecar stored beside an image and turns it into an ISidecar. It
 * can also check for that sidecar or delete it. The sidecar path is always the image's full path
 * plus the format suffix. Reading copies the file's key/value pairs into an engine dictionary,
 * upgrades the parameters, builds a source from them, and wraps it in a sidecar dated with the
 * file's last write time. Any failure while reading is logged as a warning and yields null instead
 * of throwing.
 */
using DopCorrectionEngine.Settings.IO.Log;
using LandeZa.OpticsPro.DopCompatibility.V6;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.Collection;
using PelveNex.CorrectionEngine.DictionaryIO.PresetConverter;
using PelveNex.Logger.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace DopCorrectionEngine.Settings.IO.Sidecars.Readers
{
    /// <summary>
    /// Under MEF, Shared means one instance per container. The reader keeps no per-call state apart
    /// from the converter it creates inside each read.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SidecarV6Reader : ISidecarReader
    {
        private const string Suffix = ".v6.landeza";

        public string SupportedExtension
        {
            get
            {
                return SidecarV6Reader.Suffix;
            }
        }

        public System.Version SoftwareVersion
        {
            get
            {
                return this.version;
            }
        }

        public ISidecar ReadFromFileSource(IDopFileSource fileSource)
        {
            // A new converter is made on every call, so concurrent reads share no converter.
            PresetConverter readerv6 = new PresetConverter();
            SidecarV6 sidecar = null;
            string imagePath = fileSource.FullPath;
            

            try
            {
                // A missing sidecar returns null quietly, without the warning that the catch block
                // logs.
                if (!File.Exists(imagePath + SidecarV6Reader.Suffix))
                {
                    return null;
                }

                // The sidecar's last write time is preferred; the current UTC time is kept only as
                // an initial value.
                System.DateTime sidecarDate = System.DateTime.UtcNow;
                FileInfo fileInfo = new System.IO.FileInfo(imagePath + SidecarV6Reader.Suffix);                
                if (fileInfo != null)
                {
                    sidecarDate = fileInfo.LastWriteTimeUtc;
                }

                // If the loader returns null, sidecar stays null and the method returns null.
                Dictionary<string, object> dV6 = readerv6.Loadv6Sidecar(imagePath + SidecarV6Reader.Suffix);
                if (dV6 != null)
                {
                    // The pairs are copied into the engine's dictionary type because the upgrader
                    // and the source builder take that type. The keys come from a Dictionary, so
                    // they are already unique.
                    Dictionary<string, object>.Enumerator enumerator = dV6.GetEnumerator();
                    PelveNex.CorrectionEngine.Collection.Dictionary dictionary = new PelveNex.CorrectionEngine.Collection.Dictionary();
                    while (enumerator.MoveNext())
                    {
                        dictionary.Add(enumerator.Current.Key, enumerator.Current.Value);
                    }
                    // This call comes before the source is built, so any changes it makes to the
                    // parameters appear in the result. The cast sits inside the try block: a
                    // source that is not an IDopSingleSource ends in the catch block and null.
                    CorrectionSettingsUpgrader.UpdateParams(fileSource, dictionary, ((IDopSingleSource)fileSource).HasInstalledCaf);
                    ISource source = SourceV6.BuildSourceFromParamDictionary(dictionary, sidecarDate);
                    

                    // Software and Version are fixed strings. Date is the same timestamp that was
                    // given to the source builder.
                    sidecar = new SidecarV6
                    {
                        Date = sidecarDate,
                        FileSource = source,
                        Software = "LandeZa OpticsPro v6",
                        Version = "6.0"
                    };

                  
                }
                return sidecar;
            }
            catch (Exception exception)
            {
                // This catches every exception from the existence check through to building the
                // sidecar. Callers see only null.
                PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(exception, "Could not convert sidecar from V6 to V7");
                return null;
            }
        }

        public bool SidecarExists(string filePath)
        {
            return File.Exists(SidecarV6Reader.GetSidecarFilePath(filePath));
        }

        public void DeleteSideCar(string sourcePath)
        {
            string sidecarFilePath = SidecarV6Reader.GetSidecarFilePath(sourcePath);
            try
            {
                File.Delete(sidecarFilePath);
            }
            catch (Exception ex)
            {
                // A failed delete is only logged, so callers cannot tell whether the sidecar was
                // removed.
                PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(ex, "Could not delete sidecar {0}", new object[]
				{
					sidecarFilePath
				});
            }
        }

        /// <summary>
        /// Sidecar path is the full image path with the suffix appended, e.g. "a.jpg" becomes
        /// "a.jpg.v6.landeza".
        /// </summary>
        private static string GetSidecarFilePath(string imagepath)
        {
            return imagepath + Suffix;
        }

        /// <summary>
        /// This is the value exposed through SoftwareVersion.
        /// </summary>
        readonly Version version = new Version(6, 0);
    }
}
