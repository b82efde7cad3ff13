using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using Moq;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Interfaces;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using ProgramTestSupport;
using Solvanex.Analytics.Interfaces;
using Xunit;

namespace LandeZa.OpticsPro.DopCompatibility.Tests
{
    /// <summary>The catalogue service as far as the upgrade steps reach it (062's is not built here).</summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestDatabaseService : IDopDatabaseService
    {
        public void CommitWAL() { }
        public event Action<IDbImporterProgression> ImportDatabaseStarted { add { } remove { } }
        public event Action<IDbImporterProgression> ImportDatabaseFinished { add { } remove { } }
        public event Action DatabaseClosed { add { } remove { } }
        /// <summary>
        /// The catalogue counts as open exactly when DOPDB has an EF context.
        /// </summary>
        public bool IsDatabaseOpened => DOPDB.EDMContext != null;
        public string DefaultDatabaseFolderPath => TestApplicationPaths.Root;
        public string DefaultDatabaseFileName => "OpticsProDB.opdb";
        public string DatabaseFolderPath { get; set; }
        public string DatabaseFileName { get; set; }
        public string DatabaseFullPath => null;
        /// <summary>
        /// Matches 1100, the target of the last upgrade step checked in the catalogue test.
        /// </summary>
        public long CurrentDbVersion => 1100;
        public IEnumerable<IDbImporterDescriptor> ImportersDescriptors => new IDbImporterDescriptor[0];
        public void SaveDatabase() => DOPDB.Instance.SaveChanges();
        /// <summary>
        /// Opens nothing; the tests open catalogues through DOPDB.Instance themselves.
        /// </summary>
        public bool OpenDatabase(string customDatabaseFullPath = null) => false;
        public void CloseDatabase() { }
        /// <summary>
        /// Keeps folder and file name apart. The v10 test reads DatabaseFolderPath back after the
        /// catalogue is moved.
        /// </summary>
        public void SetDatabaseFullPath(string tempDb)
        {
            DatabaseFolderPath = Path.GetDirectoryName(tempDb);
            DatabaseFileName = Path.GetFileName(tempDb);
        }
        public void MoveDatabase(string destinationFolderPath) { }
        public void ReloadDatabase() { }
        public bool BackupDatabase(string path, out string actualPath, bool addCurrentTimeSuffix = false, bool overwrite = false) => throw new NotSupportedException();
        public bool RestoreDatabase(string path) => false;
        public bool TryGetDatabaseVersion(string databaseFilename, out long version, out bool isCurrentVersion) => throw new NotSupportedException();
        public void ImportDatabase(string filePath, IDbImporterDescriptor importerDescriptor) { }
        public void SetDatabaseFolder(string databaseFolder) { }
        public void CreateDatabaseFromResource(string dbPath) { }
        public void InitService() { }
        public bool CanCloseService() => true;
        public void CloseService() { }
    }

    /// <summary>Reads SQLite user_version, as 062's DbVersionReader does for catalogues from 7.x on.</summary>
    public class UserVersionReader : IDbVersionReader
    {
        public bool TryReadVersion(IDbConnection connection, out long version)
        {
            using (var command = new SQLiteCommand("PRAGMA main.user_version", (SQLiteConnection)connection))
            {
                version = (long)command.ExecuteScalar();
                return true;
            }
        }
    }

    public class CompatibilityTests
    {
        /// <summary>
        /// Static, so MEF composition runs once, when the class is first used. Every test shares
        /// this locator and its shared parts.
        /// </summary>
        private static readonly IServiceLocator Locator = InitLocator();

        private static IServiceLocator InitLocator()
        {
            // Some tests write straight into the root (New.opdb, the copied catalogue), so it must
            // exist first.
            Directory.CreateDirectory(TestApplicationPaths.Root);
            // As the program starts: the settings service (082), the correction engine (074), the
            // settings I/O (029) and the compatibility parts, found by MEF.
            foreach (var type in new[] { typeof(ICorrectionSettingsService), typeof(CorrectionSettings), typeof(DopCorrectionEngine.Settings.IO.Services.PresetService),
                                         typeof(DopCorrectionEngine.Settings.IO.Sidecars.Readers.SidecarV6), typeof(V7.Database.DbUpgrader750), typeof(V8.Database.DbUpgrader810),
                                         typeof(V9.Database.DbUpgrader900), typeof(V10.Database.DbUpgrader1000), typeof(V11.Database.DbUpgrader1100) })
            {
                // Each type here only picks its assembly, and every part in that assembly is
                // registered.
                ServiceLocatorInitializer.Registry.RegisterAssembly(type.Assembly);
            }
            // The corrections the v6 upgrade rewrites (100, 104 with the 053 it names: palette assemblies,
            // so type by type).
            var corrections = new[] { typeof(Solvanex.Correction.Vignetting.IVignettingCorrection).Assembly.GetType("Solvanex.Correction.Vignetting.VignettingCorrection", true),
                                      typeof(Solvanex.Correction.Distortion.IDistortionCorrection).Assembly.GetType("Solvanex.Correction.Distortion.DistortionCorrection", true),
                                      typeof(Solvanex.Correction.VolumeAnamorphosis.IVolumeAnamorphosisCorrection).Assembly.GetType("Solvanex.Correction.VolumeAnamorphosis.VolumeAnamorphosisCorrection", true) };
            // The catalogue's data models (005): handlers and builders of sources and items.
            var dataModels = typeof(DopProjectListHandler).Assembly;
            // The names are relative to LandeZa.OpticsPro.DataModels. Because throwOnError is set,
            // a renamed type fails at start-up instead of going missing from the composition.
            var catalogue = new[] { "Handlers.DopFileSourceHandler", "Handlers.DopInputItemHandler", "Builders.DopFileSourceBuilder", "Builders.DopInputItemBuilder", "Metadata.ImageMemoryTable" }
                .Select(n => dataModels.GetType("LandeZa.OpticsPro.DataModels." + n, true))
                .Concat(new[] { typeof(TestSourceFactory), typeof(TestItemFactory), typeof(CatalogueTestSupport.TestThumbnailService), typeof(LandeZa.OpticsPro.DataModels.Handlers.DopVolumeHandler),
                                typeof(LandeZa.OpticsPro.DataModels.ItemSourceCheckingService), typeof(TestPresetManager), typeof(TestMetadataLoader), typeof(TestProfilesManager), typeof(TestProfilesDownloader), typeof(DopProductDescription) });
            foreach (var type in new[] { typeof(TestApplicationPaths), typeof(TestActivationService), typeof(TestDatabaseService), typeof(UserVersionReader) }.Concat(corrections).Concat(catalogue))
            {
                // These are registered one type at a time, so nothing else from their assemblies
                // joins the composition.
                ServiceLocatorInitializer.Registry.RegisterType(type);
            }
            // Runs after every registration above.
            ServiceLocatorInitializer.Initialize();
            return PelveNex.Extensibility.Services.Helper.ServiceLocator();
        }

        /// <summary>The version correction settings reach: the target of the last upgrade step found.</summary>
        private static string CurrentSettingsVersion => Locator.GetModules<ICorrectionSettingsUpgrader>().Max(u => u.ToVersion).ToString(2);

        [Fact]
        public void CatalogueAt722UpgradesStepByStepToTheCurrentSchemaWithItsRows()
        {
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "Catalogue")).FullName, "OpticsProDB.opdb");
            // SQLiteCommand runs every statement of the script. The script is read from the
            // working directory of the tests.
            Execute(path, File.ReadAllText("Catalogue722.sql"));

            // As 062's DatabaseService.UpgradeDatabase: every step above the file's version, by
            // source version, the first one asked for a backup.
            long fromVersion = 722;
            // Steps are chosen by target, not by source, so a step whose range holds 722 still
            // runs. They are ordered by source version so each step starts where the previous one
            // ended.
            var upgraders = Locator.GetModules<IDbUpgrader>().Where(u => fromVersion < u.ToVersion).OrderBy(u => u.FromVersion).ToArray();
            // Pins the whole chain: adding, removing or renumbering a step must change this list.
            Assert.Equal(new long[] { 750, 751, 800, 810, 820, 830, 850, 900, 910, 1000, 1010, 1030, 1042, 1050, 1100 }, upgraders.Select(u => u.ToVersion));
            var isFirst = true;
            foreach (var upgrader in upgraders)
            {
                // The path is passed by ref because a step may replace it; later steps and the
                // checks below use what it leaves. The message names the failing step, e.g. "1050
                // -> 1100".
                Assert.True(upgrader.Upgrade(ref path, isFirst), upgrader.FromVersion + " -> " + upgrader.ToVersion);
                isFirst = false;
            }
            // The copy kept before the first step is named after its version.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(path), "OpticsProDB_722.opdb")));

            // ExecuteScalar returns a boxed long, and a boxed int 1100 would not be equal to it.
            Assert.Equal(1100L, Execute(path, "PRAGMA main.user_version"));
            // Same tables and columns as a new catalogue (061), and no v9 table left.
            var fresh = Path.Combine(TestApplicationPaths.Root, "New.opdb");
            Execute(fresh, File.ReadAllText("DOPDBSchema.sql"));
            // For each table, sorted by name, this compares every column's name, type, NOT NULL
            // flag and default in declaration order. A column moved to another place also fails.
            Assert.Equal(Columns(fresh), Columns(path));

            // The volume and its folder stay, the folder's lower-Id twin in other case goes; the file
            // source stays, the source no file refers to goes (830).
            Assert.Equal("1 EFDOPVolume C:\\ | 3 EFDOPFolder 1", Rows(path, "SELECT Id, FolderTypeDiscriminator, IFNULL(MountPoint, ParentFolderId) FROM Folders ORDER BY Id"));
            Assert.Equal("1 IMG_0001.jpg 3 caf-1 1", Rows(path, "SELECT Id, Name, FolderId, CafId, CafAmbiguityId FROM Sources"));
            // Rotation -1 becomes 3 (750); an item left in processing is queued again (910).
            Assert.Equal("1 EFDOPInputItem 3 " + (int)BatchStatus.ProcessWaiting + " 1   | 2 EFDOPOutputItem 0 3  1 Jpeg",
                         Rows(path, "SELECT Id, ItemTypeDiscriminator, StoreRotation, StoreProcessingStatus, StoreShouldProcess, InputItemId, StoreFormat FROM Items ORDER BY Id"));
            // Reason 66 loses NotEnoughMemory (751); text columns retyped are emptied (800, 810); the
            // metadata is to be read again.
            Assert.Equal("2 False False  ", Rows(path, "SELECT StoreCannotProcessReason, IsUpToDate, IsMultiFrame, StoreFormatName, MeteringMode FROM Metadatas"));
            // The comma is a cross join, so this single row holds only while each table has
            // exactly one row.
            Assert.Equal("Trips\\2014 EFDOPProjectList 1 1", Rows(path, "SELECT Name, ProjectTypeDiscriminator, ItemId, ProjectId FROM Projects, ProjectsItems"));
        }

        [Fact]
        public void Version8SidecarReadsAsCurrentSidecarAndSettings()
        {
            var image = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "Images")).FullName, "photo.jpg");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            // The sidecar sits next to the image, named after it with ".dop" added.
            File.WriteAllText(image + ".dop",
                "Sidecar = {\n" +
                "  Date = \"2013-06-01T10:00:00Z\",\n  Software = \"OpticsPro 8.0\",\n  Version = \"8.0\",\n" +
                "  Source = {\n    CafId = \"caf-1\",\n    Items = {\n      {\n" +
                "        Name = \"photo.jpg\", Rank = 3, Rotation = 1, ShouldProcess = 1, ProcessingStatus = " + (int)BatchStatus.ProcessDone + ",\n" +
                "        Uuid = \"6f1c9c1e-6d7a-4a57-9d0b-2f8f2a4c1b11\", CreationDate = \"2013-06-01T10:00:00Z\", ModificationDate = \"2013-06-01T10:00:00Z\",\n" +
                "        OutputItems = {\n          {\n            Name = \"photo_out.jpg\",\n" +
                "            OutputFormat = \"Jpeg.FileOutputSettings\",\n" +
                "            Uuid = \"0b5e2a8c-1f0e-4c3b-8a49-5d7f6e2c9a10\", CreationDate = \"2013-06-01T11:00:00Z\"\n          }\n        },\n" +
                "        Settings = { Version = \"8.0\", Base = { NoiseLuminance = 10, NoiseLuminanceAuto = false, NoiseSaturation = 20 }, Overrides = {} }\n" +
                "      }\n    }\n  }\n}\n");
            var source = new Mock<IDopFileSource>();
            // Only FullPath is set up. The loose mock returns defaults for the rest, so Metadata
            // is null here.
            source.SetupGet(s => s.FullPath).Returns(image);

            var sidecar = Locator.GetService<ISidecarService>().ReadFromFileSource(source.Object);

            // Read by the 7.0-8.1 reader (OutputFormat tables of 8.0 dropped), then upgraded from
            // 8.0 step by step to 11.0.
            Assert.Equal("11.0", sidecar.Version);
            var item = sidecar.FileSource.InputItems.Single();
            Assert.Empty(item.Outputs.Single().OutputFormat);
            // A finished item is ready to be processed again (9.0 -> 10.0).
            Assert.Equal((int)BatchStatus.ReadyToProcess, item.ProcessingStatus);
            var settings = (CorrectionSettings)item.CorrectionSettings;
            // Version.ToString(2) keeps major and minor only, e.g. 11.0 gives "11.0".
            Assert.Equal(CurrentSettingsVersion, settings.Version);
            // 8.2: full settings gain the new effects; 8.5: framing defaults follow.
            Assert.Equal(false, settings["FramingActive"]);
            Assert.Equal(0.25f, settings["FramingScaleFactor"]);
            // 9.0: noise saturation is gone, manual luminance rescaled (10 -> 15).
            Assert.False(settings.ContainsKey("NoiseSaturation"));
            Assert.Equal("standard", settings["NoiseRemovalMethod"]);
            Assert.Equal(15.0, Convert.ToDouble(settings["NoiseLuminance"]), 3);
            // 11.0: full settings gain the red-eye correction, off.
            Assert.Equal(false, settings["RedEyeCorrectionActive"]);
        }

        [Fact]
        public void Version6PresetReadsAsCurrentSettings()
        {
            var file = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "V6")).FullName, "Clean.landeza");
            File.WriteAllText(file,
                "<PresetDataObject><Property_Source>" +
                "<Property Name=\"Exposure.Active\" Type=\"Boolean\">True</Property>" +
                "<Property Name=\"Denoise.Active\" Type=\"Boolean\">True</Property>" +
                "<Property Name=\"Denoise.RemoveColorMoire\" Type=\"Boolean\">True</Property>" +
                "<Property Name=\"Denoise.RemoveDeadPixels\" Type=\"Boolean\">True</Property>" +
                "</Property_Source></PresetDataObject>");

            var preset = Locator.GetService<IPresetService>().ReadFromFile(file);

            var settings = (CorrectionSettings)preset.CorrectionSettings;
            Assert.Equal(CurrentSettingsVersion, settings.Version);
            Assert.Equal(true, settings["ExposureActive"]);
            // 1.0 -> 8.0: moire removal and dead pixels become their own switches.
            Assert.Equal(true, settings["NoiseRemoveMoireActive"]);
            // The old key must be gone as well, not only the new one added.
            Assert.False(settings.ContainsKey("NoiseRemoveMoire"));
            Assert.Equal(true, settings["NoiseDeadPixelAuto"]);
            // As above, the renamed switch must not remain beside the new one.
            Assert.False(settings.ContainsKey("NoiseDeadPixelActive"));
            Assert.Equal("standard", settings["NoiseRemovalMethod"]);
        }

        [Fact]
        public void Version10CatalogueModulesAndUserPresetsMoveToTheCurrentFolders()
        {
            // The v10 layout under the root: Catalogue, Presets/Mine and Modules.
            var v10 = Path.Combine(TestApplicationPaths.Root, "LandeZa OpticsPro 10");
            var catalogue = Path.Combine(Directory.CreateDirectory(Path.Combine(v10, "Catalogue")).FullName, "OpticsProDB.opdb");
            File.WriteAllText(catalogue, "catalogue");
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(v10, "Presets", "Mine")).FullName, "Warm.preset"),
                              "Preset = { Version = \"10.0\", Settings = { Version = \"10.0\", Base = { ExposureAmount = 0.5 }, Overrides = {} } }\n");
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(v10, "Modules")).FullName, "caf-1.caf"), "module");
            // This is a separate instance from the locator's shared one, and the folder checked
            // below is this instance's.
            var database = new TestDatabaseService();
            database.SetDatabaseFullPath(catalogue);
            var cafs = Path.Combine(TestApplicationPaths.Root, "Cafs");
            var startup = new Mock<IAppStartupService>();

            // The upgrader as the program's UpgraderService gets it: a MEF part with its imports.
            var container = new CompositionContainer(new TypeCatalog(typeof(V10.Database.DbUpgrader1000).Assembly.GetType("LandeZa.OpticsPro.DopCompatibility.V10.SettingsUpgraderV10")));
            container.ComposeExportedValue<IDopDatabaseService>(database);
            container.ComposeExportedValue(Locator.GetModule<IApplicationPaths>());
            container.ComposeExportedValue(Locator.GetService<IPresetService>());
            container.ComposeExportedValue(Mock.Of<IProfilesConfig>(c => c.CafFilesDirectory == cafs));
            container.ComposeExportedValue(Mock.Of<IAnalyticsService>());
            container.ComposeExportedValue(Mock.Of<IProfilesDownloader>());
            // A full mock rather than Mock.Of, so VerifyAdd can check the subscription afterwards.
            container.ComposeExportedValue(startup.Object);
            container.ComposeExportedValue(Mock.Of<ITaskFactoryHelper>());
            // Upgrades from 10.2 to 11.0.
            container.GetExportedValue<ISettingsUpgrader>().UpgradeSettings(new Version(10, 2), new Version(11, 0));

            // The catalogue is copied to the default folder and used from there.
            Assert.Equal("catalogue", File.ReadAllText(Path.Combine(TestApplicationPaths.Root, "OpticsProDB.opdb")));
            Assert.Equal(TestApplicationPaths.Root, database.DatabaseFolderPath);
            // A user preset is written again in the current presets folder, its folder kept.
            var preset = Locator.GetService<IPresetService>().ReadFromFile(Path.Combine(TestApplicationPaths.Root, "Presets", "Mine", "Warm.preset"));
            Assert.Equal(0.5, Convert.ToDouble(preset.CorrectionSettings["ExposureAmount"]));
            // Modules are copied; the installs are reported once the application has started.
            Assert.Equal("module", File.ReadAllText(Path.Combine(cafs, "caf-1.caf")));
            // The upgrader subscribes to ApplicationStarted. The event is never raised in this
            // test.
            startup.VerifyAdd(s => s.ApplicationStarted += It.IsAny<Action>());
        }

        [Fact]
        public void Version6CatalogueIsImportedIntoTheCatalogue()
        {
            var folder = Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "Import")).FullName;
            // A JPEG by its first bytes. The data models reach it by a Windows path (backslashes):
            // under Mono that needs MONO_IOMAP=all, as .ci/run sets.
            var image = Path.Combine(folder, "photo.jpg");
            File.WriteAllBytes(image, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 });
            // The v6 catalogue: the tables and columns the importer reads. The image stands in
            // "Trip" twice (the second time rated 2) and once in "Family".
            var v6 = Path.Combine(folder, "Catalogue.opdb6");
            Execute(v6, "CREATE TABLE Project (Id INTEGER PRIMARY KEY, Name TEXT, CreationDate DATETIME, LastModificationDate DATETIME);" +
                        "CREATE TABLE OriginalImage (Id INTEGER PRIMARY KEY, URL TEXT, GUID TEXT);" +
                        "CREATE TABLE ProjectItem (ID INTEGER PRIMARY KEY, ProjectId INTEGER, OriginalImageID INTEGER, AddedDate DATETIME, ItemYNMStatus INTEGER," +
                        " Rank INTEGER, Rotation INTEGER, SidecarBlob TEXT, CafID TEXT);" +
                        "INSERT INTO Project VALUES (1, 'Trip', '2012-01-01 10:00:00', '2012-02-01 10:00:00'), (2, 'Family', '2012-01-01 10:00:00', '2012-02-01 10:00:00');");
            using (var connection = new SQLiteConnection(string.Format("data source=\"{0}\"", v6)))
            {
                connection.Open();
                using (var command = new SQLiteCommand("INSERT INTO OriginalImage VALUES (1, @url, 'guid-1');" +
                                                       "INSERT INTO ProjectItem VALUES (1, 1, 1, '2012-01-05 10:00:00', 0, 3, 0, @sidecar, NULL)," +
                                                       " (2, 2, 1, '2012-01-05 10:00:00', 0, 3, 0, @sidecar, NULL), (3, 1, 1, '2012-01-06 10:00:00', 0, 2, 0, @sidecar, NULL);", connection))
                {
                    // The URL column holds the path and its query percent-escaped together, as the
                    // importer reads it.
                    command.Parameters.AddWithValue("@url", Uri.EscapeDataString(image) + "%3FFileSystem");
                    // All three rows carry the same settings, which is what lets Trip and Family
                    // share one item.
                    command.Parameters.AddWithValue("@sidecar", V6Settings);
                    command.ExecuteNonQuery();
                }
            }
            // A new catalogue (061's schema) that already has a project named "Trip".
            var path = CatalogueTestSupport.TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"));
            // DOPDB.Instance holds one catalogue for the process. Terminate in finally closes it
            // so the next test can open its own.
            Assert.True(DOPDB.Instance.OpenDatabase(path));
            try
            {
                // The name is taken before the import, so the imported Trip has to be renamed.
                DopProjectListHandler.CreateProject("Trip", null);
                var errors = new List<Exception>();
                var progression = new Mock<IDbImporterProgression>();
                progression.SetupGet(p => p.Errors).Returns(errors);
                // AppendError and Errors share one list, so errors added by the importer are seen
                // through both.
                progression.Setup(p => p.AppendError(It.IsAny<Exception>())).Callback<Exception>(errors.Add);

                var importer = Locator.GetModules<IDbImporter>().Single(i => i is V6.Database.DbImporter);
                importer.Import(v6, progression.Object);

                Assert.Empty(errors);
                // One step for each of the three ProjectItem rows.
                progression.Verify(p => p.SetMaximum(3));
                // v6's "Trip" lands in "Trip (1)"; the same settings share one item across projects,
                // the other rating makes a second one.
                var trip = DopProjectListHandler.GetProjectByName("Trip (1)");
                var family = DopProjectListHandler.GetProjectByName("Family");
                Assert.Equal(new[] { 3, 2 }, trip.Items.Select(i => (int)i.Rating).OrderByDescending(r => r));
                // Same instance, not only equal: the Rating3 item in Trip is the one in Family.
                Assert.Same(family.Items.Single(), trip.Items.Single(i => i.Rating == Rating.Rating3));
                // The item keeps the v6 settings, rewritten for an image without module (they are
                // upgraded to the current version when read).
                var settings = (CorrectionSettings)family.Items.Single().Settings;
                Assert.Equal("Manual", settings["VignettingType"]);
                Assert.Equal(30f, settings["VignettingIntensity"]);
            }
            finally
            {
                DOPDB.Instance.Terminate(false);
            }
        }

        [Fact]
        public void FileThatIsNotAVersion6CatalogueIsRefused()
        {
            // Only the folder is made; no file exists at this path.
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "NotV6")).FullName, "Catalogue.opdb");
            var errors = new List<Exception>();
            var progression = new Mock<IDbImporterProgression>();
            progression.Setup(p => p.AppendError(It.IsAny<Exception>())).Callback<Exception>(errors.Add);

            Locator.GetModules<IDbImporter>().Single(i => i is V6.Database.DbImporter).Import(path, progression.Object);

            Assert.Equal(V6.Properties.Resources.ImportCorruptedDatabase, errors.Single().Message);
            // The file is refused before any row is counted.
            progression.Verify(p => p.SetMaximum(It.IsAny<uint>()), Times.Never());
        }

        [Fact]
        public void Version6CatalogueWhoseImageIsGoneIsImportedPastTheReloadEvery10000Rows()
        {
            var folder = Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "ImageGone")).FullName;
            // The image was moved away since v6: no source is made for its 10 000 rows, the 10 000th
            // of which is where the importer reloads the catalogue.
            var v6 = Path.Combine(folder, "Catalogue.opdb6");
            // The recursive CTE yields i = 1..10000, one ProjectItem per number, all on image 1.
            Execute(v6, "CREATE TABLE Project (Id INTEGER PRIMARY KEY, Name TEXT, CreationDate DATETIME, LastModificationDate DATETIME);" +
                        "CREATE TABLE OriginalImage (Id INTEGER PRIMARY KEY, URL TEXT, GUID TEXT);" +
                        "CREATE TABLE ProjectItem (ID INTEGER PRIMARY KEY, ProjectId INTEGER, OriginalImageID INTEGER, AddedDate DATETIME, ItemYNMStatus INTEGER," +
                        " Rank INTEGER, Rotation INTEGER, SidecarBlob TEXT, CafID TEXT);" +
                        "INSERT INTO Project VALUES (1, 'Trip', '2012-01-01 10:00:00', '2012-02-01 10:00:00');" +
                        "INSERT INTO OriginalImage VALUES (1, '" + Uri.EscapeDataString(Path.Combine(folder, "gone.jpg")) + "%3FFileSystem', 'guid-1');" +
                        "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 10000)" +
                        " INSERT INTO ProjectItem SELECT i, 1, 1, '2012-01-05 10:00:00', 0, 3, 0, '', NULL FROM n;");
            Assert.True(DOPDB.Instance.OpenDatabase(CatalogueTestSupport.TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"))));
            try
            {
                var errors = new List<Exception>();
                var progression = new Mock<IDbImporterProgression>();
                // AppendError has no setup, so the loose mock ignores it.
                progression.SetupGet(p => p.Errors).Returns(errors);

                Locator.GetModules<IDbImporter>().Single(i => i is V6.Database.DbImporter).Import(v6, progression.Object);

                // One increment per row, the 10 000th included, so the import went on past the
                // reload.
                progression.Verify(p => p.Increment(), Times.Exactly(10000));
            }
            finally
            {
                DOPDB.Instance.Terminate(false);
            }
        }

        [Fact]
        public void Version6SidecarReadsAsCurrentSettings()
        {
            var image = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "ImagesV6")).FullName, "photo.jpg");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            // The v6 sidecar is named after the image with ".v6.landeza" added.
            File.WriteAllText(image + ".v6.landeza", V6Settings);
            // A JPEG with no module installed.
            var source = new Mock<IDopFileSource>();
            source.SetupGet(s => s.FullPath).Returns(image);
            // Metadata is a mock whose members all return default values.
            source.SetupGet(s => s.Metadata).Returns(Mock.Of<IDOPMetadata>());

            var sidecar = Locator.GetService<ISidecarService>().ReadFromFileSource(source.Object);

            var settings = (CorrectionSettings)sidecar.FileSource.InputItems.Single().CorrectionSettings;
            Assert.Equal(CurrentSettingsVersion, settings.Version);
            Assert.Equal(true, settings["ExposureActive"]);
            // Without a module: the v6 noise value for uncalibrated images is kept as a manual value,
            // and automatic vignetting becomes its manual corner value.
            Assert.Equal(false, settings["NoiseLuminanceAuto"]);
            Assert.Equal("Manual", settings["VignettingType"]);
            Assert.Equal(30f, settings["VignettingIntensity"]);
        }

        [Fact]
        public void Version6SidecarReadTwiceThroughItsFileSourceLeavesOneItem()
        {
            // A JPEG (by its first bytes) with its v6 sidecar, its source in a new catalogue.
            var folder = Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "SidecarV6")).FullName;
            var image = Path.Combine(folder, "a.jpg");
            File.WriteAllBytes(image, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 });
            File.WriteAllText(image + ".v6.landeza", V6Settings);
            Assert.True(DOPDB.Instance.OpenDatabase(CatalogueTestSupport.TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"))));
            try
            {
                // Exactly one file source is expected for the image, which is asked for in file
                // mode.
                var source = (IDopFileSource)Locator.GetModule<IDopSourceFactory>().CreateDopSources(new PelveNex.Uri.DopUri("dopfilesource", image, new PelveNex.Uri.DopUriQuery("mode", "file"))).Single();

                // Each read of the v6 sidecar (upgraded by the sidecar service) gives its item a
                // new id: the item made at the first read is kept.
                source.SyncSidecar();
                // The second read goes through the same source.
                source.SyncSidecar();

                Assert.Single(source.Items);
            }
            finally
            {
                DOPDB.Instance.Terminate(false);
            }
        }

        /// <summary>A v6 sidecar: exposure on, automatic noise and vignetting with the values kept for an image without module.</summary>
        private const string V6Settings =
            "<PresetDataObject><Property_Source>" +
            "<Property Name=\"Exposure.Active\" Type=\"Boolean\">True</Property>" +
            "<Property Name=\"Denoise.Active\" Type=\"Boolean\">True</Property>" +
            "<Property Name=\"Denoise.LuminanceDenoiseIntensity.Auto\" Type=\"Boolean\">True</Property>" +
            "<Property Name=\"Denoise.LuminanceDenoiseRGBNoCalib\" Type=\"Single\">40</Property>" +
            "<Property Name=\"Vignetting.Active\" Type=\"Boolean\">True</Property>" +
            "<Property Name=\"Vignetting.Type\" Type=\"UnsignedLong\">4294967295</Property>" +
            "<Property Name=\"Vignetting.Corner\" Type=\"Single\">30</Property>" +
            "</Property_Source></PresetDataObject>";

        private static object Execute(string path, string sql)
        {
            using (var connection = new SQLiteConnection(string.Format("data source=\"{0}\"", path)))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        private static string Rows(string path, string sql, string table = null)
        {
            using (var connection = new SQLiteConnection(string.Format("data source=\"{0}\"", path)))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@table", table);
                    using (var reader = command.ExecuteReader())
                    {
                        var rows = new List<string>();
                        while (reader.Read())
                        {
                            // A NULL reads as an empty string, so trailing NULLs leave trailing
                            // spaces. An input item with no InputItemId and no StoreFormat ends in
                            // "1" and two spaces before " | ".
                            rows.Add(string.Join(" ", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)))));
                        }
                        return string.Join(" | ", rows);
                    }
                }
            }
        }

        private static string[] Columns(string path)
        {
            // sqlite_sequence is SQLite's own bookkeeping table and is left out of the comparison.
            var tables = Rows(path, "SELECT name FROM sqlite_master WHERE type = 'table' AND name <> 'sqlite_sequence' ORDER BY name").Split(new[] { " | " }, StringSplitOptions.None);
            return tables.SelectMany(t => Rows(path, "SELECT @table, name, type, [notnull], dflt_value FROM pragma_table_info(@table)", t).Split(new[] { " | " }, StringSplitOptions.None)).ToArray();
        }
    }
}
