/*
 * Profile configuration whose CAF database path and CAF directory can be overridden for the whole
 * process through SetProfileConfig. The values sit in static fields, so every instance sees them,
 * and a null override falls back to the base defaults.
 */
using PelveNex.Profiles;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.DopCommon
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfilesConfig : ProfilesConfigDefault
    {
        private static string cafDbFile;
        private static string cafDirectory;

        internal static void SetProfileConfig(string dbFile, string cafDir)
        {
            cafDbFile = dbFile;
            cafDirectory = cafDir;
        }

        #region IProfilesConfig Members

        public override string CafDbFilePath
        {
            get
            {
                return cafDbFile ?? base.CafDbFilePath;
            }
        }

        public override string CafFilesDirectory
        {
            get
            {
                return cafDirectory ?? base.CafFilesDirectory;
            }
        }

        #endregion
    }
}
