using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using LandeZa.OpticsPro.DopCompatibility.V6.Database;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Services;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// The import of a v6 catalogue as ImportDataBaseCommand runs it on the started
    /// database service (its file dialog, progress dialog and restart aside).
    /// </summary>
    public class CatalogueImportTests
    {
        [Fact]
        public void AVersion6CatalogueIsImportedIntoTheCatalogueAndAMissingFileEndsWithItsError()
        {
            // The program's catalogue services (as the file browser's test composes them: the
            // factories read their builders once made), and 102's importer.
            var locator = FolderListingTests.Locator.Value;
            Assert.True(ServiceLocatorInitializer.Registry.RegisterType(typeof(DbImporter)));
            var database = (DatabaseService)locator.GetService<IDopDatabaseService>();
            var importer = database.ImportersDescriptors.Single();
            // The file dialog's filter: the importer's Name (a whole filter), names and patterns in pairs.
            var filter = LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands.ImportDataBaseCommand.Filter(database.ImportersDescriptors);
            Assert.Equal(importer.Name, filter);
            Assert.Equal(0, filter.Split('|').Length % 2);
            var catalogue = database.DatabaseFullPath;

            // A v6 catalogue: one image (not on disk, so it converts to nothing: the conversion is
            // 102's test) in one project.
            var v6 = Path.Combine(TestApplicationPaths.Root, "Catalogue.opdb6");
            using (var connection = new SQLiteConnection("data source=\"" + v6 + "\""))
            {
                connection.Open();
                var command = new SQLiteCommand("CREATE TABLE Project (Id INTEGER PRIMARY KEY, Name TEXT, CreationDate DATETIME, LastModificationDate DATETIME);" +
                    "CREATE TABLE OriginalImage (Id INTEGER PRIMARY KEY, URL TEXT, GUID TEXT);" +
                    "CREATE TABLE ProjectItem (ID INTEGER PRIMARY KEY, ProjectId INTEGER, OriginalImageID INTEGER, AddedDate DATETIME, ItemYNMStatus INTEGER," +
                    " Rank INTEGER, Rotation INTEGER, SidecarBlob TEXT, CafID TEXT);" +
                    "INSERT INTO Project VALUES (1, 'Holidays 2012', '2012-01-01 10:00:00', '2012-02-01 10:00:00');" +
                    "INSERT INTO OriginalImage VALUES (1, @url, 'guid-1');" +
                    "INSERT INTO ProjectItem VALUES (1, 1, 1, '2012-01-05 10:00:00', 0, 3, 0, '', NULL);", connection);
                command.Parameters.AddWithValue("@url", Uri.EscapeDataString(Path.Combine(TestApplicationPaths.Root, "holidays.jpg")) + "%3FFileSystem");
                command.ExecuteNonQuery();
            }

            var started = new List<IDbImporterProgression>();
            var finished = new List<IDbImporterProgression>();
            Action<IDbImporterProgression> onStarted = started.Add, onFinished = finished.Add;
            database.ImportDatabaseStarted += onStarted;
            database.ImportDatabaseFinished += onFinished;
            var settings = LandeZa.OpticsPro.Properties.Settings.Default;
            var savedFolder = settings.DatabaseFolder;
            var sidecars = locator.GetModule<ISidecarService>();
            var sidecarsEnabled = sidecars.Enabled;
            try
            {
                // Its row is read into a temporary copy of the catalogue, which then replaces it;
                // the catalogue is left closed, its place saved for the restart the command asks.
                database.ImportDatabase(v6, importer);
                Assert.Same(started.Single(), finished.Single());
                Assert.Empty(finished[0].Errors);
                Assert.Equal(1u, finished[0].Current);
                Assert.False(database.IsDatabaseOpened);
                Assert.Equal(catalogue, database.DatabaseFullPath);
                Assert.Equal(database.DatabaseFolderPath, settings.DatabaseFolder);
                Assert.True(database.OpenDatabase());

                // A missing file ends the import with its error, the catalogue kept open and saved again.
                database.ImportDatabase(Path.Combine(TestApplicationPaths.Root, "Missing.opdb6"), importer);
                Assert.IsType<FileNotFoundException>(finished[1].Errors.Single());
                Assert.True(database.IsDatabaseOpened);
                Assert.True(((System.Timers.Timer)typeof(DatabaseService).GetField("autoSaveTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(database)).Enabled);
            }
            finally
            {
                database.ImportDatabaseStarted -= onStarted;
                database.ImportDatabaseFinished -= onFinished;
                // The importer switches the sidecars off (the program restarts after it).
                sidecars.Enabled = sidecarsEnabled;
                // As in CatalogueBackupTests: the host's settings keep the folder of the next run.
                settings.DatabaseFolder = savedFolder;
                settings.Save();
                if (!database.IsDatabaseOpened)
                {
                    database.OpenDatabase();
                }
            }
        }
    }
}
