/*
 * Holds process-wide overrides for the CAF database file and CAF folder paths. SetProfileConfig
 * stores them in static fields shared by every instance, and each getter falls back to the base
 * value while its override is null.
 */
using System.ComponentModel.Composition;
using PelveNex.Profiles;

namespace LandeZa.OpticsPro.DopCommon
{
    /// <summary>
    /// Profiles configuration that can be overridden by the DopCor initialization options
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfilesConfig : ProfilesConfigDefault
    {
        static string cafDbFile;
        static string cafDirectory;

        internal static void SetProfileConfig(string dbFile, string cafDir)
        {
            cafDbFile = dbFile;
            cafDirectory = cafDir;
        }

        public override string CafDbFilePath
        {
            get { return cafDbFile ?? base.CafDbFilePath; }
        }

        public override string CafFilesDirectory
        {
            get { return cafDirectory ?? base.CafFilesDirectory; }
        }
    }
}
