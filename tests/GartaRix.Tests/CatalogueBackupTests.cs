using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Services;
using ProgramTestSupport;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// Backup and restore of the catalogue, as the program's commands run them on the
    /// started database service (the file dialogs and message boxes of ExportDataBaseCommand and
    /// RestoreDataBaseCommand aside).
    /// </summary>
    public class CatalogueBackupTests
    {
        private static void AddProject(string catalogue, string name)
        {
            using (var connection = new SQLiteConnection("data source=\"" + catalogue + "\""))
            {
                connection.Open();
                using (var command = new SQLiteCommand("insert into Projects (CreationDate, ModificationDate, Name, OutputSettings) values (@date, @date, @name, '')", connection))
                {
                    command.Parameters.AddWithValue("@date", DateTime.Now);
                    command.Parameters.AddWithValue("@name", name);
                    command.ExecuteNonQuery();
                }
            }
        }

        private static List<string> Projects(string catalogue)
        {
            var names = new List<string>();
            using (var connection = new SQLiteConnection("data source=\"" + catalogue + "\""))
            {
                connection.Open();
                using (var command = new SQLiteCommand("select Name from Projects order by Id", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                }
            }
            return names;
        }

        [Fact]
        public void ARestoredBackupBringsBackTheCatalogueAsItWas()
        {
            var database = (DatabaseService)TestProgram.Locator.GetService<IDopDatabaseService>();
            var catalogue = database.DatabaseFullPath;
            var folder = Path.Combine(TestApplicationPaths.Root, "Backups");
            Directory.CreateDirectory(folder);
            var backup = Path.Combine(folder, "Backup_2024_03_02.opdb");
            var before = Projects(catalogue);

            // The export command's backup: the catalogue saved and copied (its last changes,
            // still in the write-ahead log, included), over any file of that name.
            AddProject(catalogue, "Before the backup");
            File.WriteAllText(backup, "");
            string actualBackup;
            Assert.True(database.BackupDatabase(backup, out actualBackup, false, true));
            Assert.Equal(backup, actualBackup);
            AddProject(catalogue, "After the backup");

            // The restore command's check (a catalogue of a known version, not the open one),
            // then the restore: the catalogue closed and replaced, its place saved in the settings
            // for the restart, which opens it.
            long version;
            bool isCurrentVersion;
            Assert.True(database.TryGetDatabaseVersion(backup, out version, out isCurrentVersion));
            Assert.True(isCurrentVersion);
            var settings = LandeZa.OpticsPro.Properties.Settings.Default;
            var savedFolder = settings.DatabaseFolder;
            try
            {
                Assert.True(database.RestoreDatabase(backup));
                Assert.False(database.IsDatabaseOpened);
                Assert.Equal(database.DatabaseFolderPath, settings.DatabaseFolder);
            }
            finally
            {
                // The settings file is the test host's, kept between runs: the folder is put back so
                // that the next run starts in its own.
                settings.DatabaseFolder = savedFolder;
                settings.Save();
                if (!database.IsDatabaseOpened)
                {
                    database.OpenDatabase();
                }
            }

            before.Add("Before the backup");
            Assert.Equal(before, Projects(catalogue));

            // A file that isn't a catalogue is refused and the open one kept.
            var notACatalogue = Path.Combine(folder, "notes.opdb");
            File.WriteAllText(notACatalogue, "not a catalogue");
            Assert.False(database.RestoreDatabase(notACatalogue));
            Assert.True(database.IsDatabaseOpened);
        }
    }
}
