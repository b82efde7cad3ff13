using LandeZa.OpticsPro.Interfaces.DbImporter;
using System;
using System.Collections.Generic;
using System.IO;

namespace LandeZa.OpticsPro.DopCompatibility.V6.Database
{
    /// <summary>
    /// Represents database importer descriptor. Provides informaton about
    /// database importer.
    /// </summary>
    class DbImporterDescriptor : IDbImporterDescriptor
    {
        /// <summary>
        /// Gets the plugin name.
        /// </summary>
        public string Name
        {
            // Taken from resources. It is used as the import file filter name.
            get { return Properties.Resources.ImportDatabaseFilter; }
        }

        /// <summary>
        /// Gets the plugin description.
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.ImportingDatabaseDescription; }
        }

        /// <summary>
        /// File extensions supported by the plugin.
        /// https://en.wikipedia.org/wiki/List_of_file_formats
        /// </summary>
        /// <example>Example extensions: "jpg" "cr2"</example>
        public IEnumerable<string> SupportedExtensions
        {
            // Declares only the opdb6 extension, which matches the check in Db6VersionReader.
            get { yield return "opdb6"; }
        }

        /// <summary>
        /// Gets plugin teh version.
        /// </summary>
        public Version Version
        {
            get { return new Version(6, 0); }
        }

        /// <summary>
        /// The default place to look for a version-6 catalog in the user's roaming application
        /// data.
        /// </summary>
        public string HintFilePath
        {
            get 
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"LandeZa Labs\LandeZa Optics Pro\Storage", "OpticsProDBv6.opdb6");
            }
        }
    }
}
