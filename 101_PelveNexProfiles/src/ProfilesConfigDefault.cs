/*
 * Supplies the default caf locations: a root folder under the user's local application data, with
 * a Modules folder and a database file inside it. All three paths are fixed in the constructor and
 * exposed through virtual properties that subclasses may override.
 */
using System;
using System.IO;
using PelveNex.Extensibility;

namespace PelveNex.Profiles
{
    public abstract class ProfilesConfigDefault : IProfilesConfig
    {
        public static readonly string DefaultCafRootDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LandeZa_Labs\\LandeZa OpticsPro 11");

        private readonly string cafRootDirectory;
        private readonly string cafFilesDirectory;
        private readonly string cafDbFilePath;

        /// <summary>
        /// The two inner paths are built here from the default root, so overriding only
        /// CafRootDirectory does not move them.
        /// </summary>
        protected ProfilesConfigDefault()
        {
            cafRootDirectory = DefaultCafRootDirectory;
            cafFilesDirectory = Path.Combine(cafRootDirectory, "Modules");
            cafDbFilePath = Path.Combine(cafRootDirectory, "CAFList110.db");
        }

        #region IProfilesConfig Members

        public virtual string CafRootDirectory
        {
            get { return cafRootDirectory; }
        }

        public virtual string CafDbFilePath
        {
            get { return cafDbFilePath; }
        }

        public virtual string CafFilesDirectory
        {
            get { return cafFilesDirectory; }
        }

        #endregion
    }
}
