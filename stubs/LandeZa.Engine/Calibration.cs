// Stand-in for the native LandeZa image engine's calibration modules (CAF files) and their catalogue
// (the CAF list database). The native engine decodes both; this stand-in knows a module only by its
// file (id = file name without extension, as the program names installed modules), reads no body,
// lens, revision or calibration data, and so matches no image to a module. Of the catalogue (an
// SQLite database) it reads the version, from its Info table.
namespace LandeZa
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;

    public sealed class CalibrationModule
    {
        private CalibrationModule(FileInfo file)
        {
            FilePath = file.FullName;
            FileName = file.Name;
            FileSize = file.Length;
            Id = Path.GetFileNameWithoutExtension(file.Name);
        }

        public string Id { get; private set; }

        public string FilePath { get; private set; }

        public string FileName { get; private set; }

        public long FileSize { get; private set; }

        /// <summary>Reads a module's header: null for a missing or empty file.</summary>
        public static CalibrationModule ReadInfo(string path)
        {
            var file = new FileInfo(path);
            return file.Exists && file.Length > 0 ? new CalibrationModule(file) : null;
        }

        /// <summary>The module's calibration data: the stand-in has none to give (null).</summary>
        public static object LoadData(string path)
        {
            return null;
        }
    }

    public sealed class CalibrationModuleList : IDisposable
    {
        private CalibrationModuleList(string databasePath)
        {
            DatabasePath = databasePath;
        }

        public string DatabasePath { get; private set; }

        /// <summary>The catalogue's version (its Info table's Version): null when it can't be read.</summary>
        public Version Version
        {
            get
            {
                try
                {
                    using (var connection = new SQLiteConnection(string.Format("data source=\"{0}\";read only=True", DatabasePath)))
                    {
                        connection.Open();
                        using (var command = new SQLiteCommand("select Version from Info", connection))
                        {
                            return new Version((string)command.ExecuteScalar());
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The modules the catalogue knows: the .caf files in the database's folder and below (the
        /// program keeps its modules in a folder beside the database).
        /// </summary>
        public IEnumerable<CalibrationModule> Modules
        {
            get
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(DatabasePath));
                return Directory.GetFiles(folder, "*.caf", SearchOption.AllDirectories)
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Select(CalibrationModule.ReadInfo)
                    .Where(m => m != null)
                    .ToArray();
            }
        }

        /// <summary>Opens a catalogue: null when the database file is missing.</summary>
        public static CalibrationModuleList Open(string databasePath)
        {
            return File.Exists(databasePath) ? new CalibrationModuleList(databasePath) : null;
        }

        public bool Contains(string id)
        {
            return Modules.Any(m => string.Equals(m.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Without revisions no module is out of date.</summary>
        public bool IsOutOfDate(string id)
        {
            return false;
        }

        /// <summary>Modules whose body and lens match the metadata: none, as modules carry no such data here.</summary>
        public string[] Match(Exif exif)
        {
            return new string[0];
        }

        public void Dispose()
        {
        }
    }
}
