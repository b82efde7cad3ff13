using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.DataModels;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Factories;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Commands;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.IO;
using LandeZa.OpticsPro.PluginBase.Import;
using LandeZa.OpticsPro.Services;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using ProgramTestSupport;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>The program's CAF folder (039's ProfilesConfig, in the user's data in the program).</summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestProfilesConfig : IProfilesConfig
    {
        public string CafRootDirectory => Path.Combine(TestApplicationPaths.Root, "Cafs");
        public string CafDbFilePath => Path.Combine(CafRootDirectory, "CAFList110.db");
        public string CafFilesDirectory => Path.Combine(CafRootDirectory, "Modules");
    }

    /// <summary>
    /// The program's presets (062's DopPresetManager, over a WPF element): a new item starts from
    /// the started preset service's no-correction preset.
    /// </summary>
    public class TestPresetManager : IPresetManager
    {
        private static IPreset NoCorrection => PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<IPresetService>().NoCorrection;
        public IPreset DefaultPreset => NoCorrection;
        public IPreset NoCorrectionPreset => NoCorrection;
        public IPreset DefaultPresetForRawImages => NoCorrection;
        public IPreset DefaultPresetForRgbImages => NoCorrection;
        public ICorrectionSettings DeserializeCorrectionSettings(string storeSettings) => CorrectionSettings.Deserialize(storeSettings, ImageType.Undefined);
        public IPreset GetDefaultPresetFromMetadata(IDopMetadataHolder metadataHolder) => NoCorrection;
    }

    /// <summary>
    /// A folder shown by the file browser (jobs B1, B6): 043's file-system plug-in builds its list,
    /// 062's background loading lists its images with their metadata, stored in the catalogue.
    /// </summary>
    public class FolderListingTests
    {
        /// <summary>
        /// The started program with the parts a list goes through, named one by one: 043's plug-in
        /// and 055's plug-in manager; 062's list, item and source factories, background loading,
        /// editing service and drop checks; 005's builders, handlers and metadata loading, with
        /// 039's and 101's optics modules over a CAF list in the user's CAF folder (an SQLite file
        /// with its version, as the CAF tests make it). The metadata loading is started as the
        /// program starts it.
        /// </summary>
        internal static readonly Lazy<IServiceLocator> Locator = new Lazy<IServiceLocator>(() =>
        {
            var locator = TestProgram.Locator;
            var config = new TestProfilesConfig();
            Directory.CreateDirectory(config.CafFilesDirectory);
            using (var connection = new SQLiteConnection("data source=\"" + config.CafDbFilePath + "\""))
            using (var command = new SQLiteCommand("create table Info (Version text); insert into Info values ('1.0.0.0');", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            var dataModels = typeof(DopFileSourceHandler).Assembly;
            var dopCommon = typeof(LandeZa.OpticsPro.DopCommon.ProfilesConfig).Assembly;
            var types = new[]
                {
                    Type.GetType("LandeZa.OpticsPro.ImportPlugins.FileSystem.Plugin.FileSystemPlugin, FileSystemImportPlugin", true), typeof(ImportPluginsManager),
                    typeof(DopListFactory), typeof(DopItemFactory), typeof(DopSourceFactory), typeof(ListBackgroundLoadingService), typeof(EditingService),
                    typeof(CommandDataChecker), typeof(TestPresetManager), typeof(DopFileSourceHandler), typeof(DopVolumeHandler), typeof(ItemSourceCheckingService),
                    typeof(TestProfilesConfig), typeof(ProfilesManager), typeof(ProfilesDownloader), typeof(CafListHelper),
                }
                .Concat(new[]
                {
                    "Builders.DopDirectoryListBuilder", "Builders.DopInputItemBuilder", "Builders.DopDirectoryFileSourceBuilder", "Handlers.DopInputItemHandler",
                    "Metadata.MetadataLoader", "Metadata.ImageMemoryTable", "Helpers.MetadataHelper", "Helpers.XmpHelper",
                }.Select(name => dataModels.GetType("LandeZa.OpticsPro.DataModels." + name, true)))
                .Concat(new[] { "DopCommon.ProfilesCache", "DopCommon.CorrectionEngineConfiguration", "DopCommon.ExifHelper", "DopProductDescription" }
                    .Select(name => dopCommon.GetType("LandeZa.OpticsPro." + name, true)));
            foreach (var type in types)
            {
                Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type), type.Name);
            }
            locator.GetModule<IMetadataLoader>().InitService();
            return locator;
        });

        [Fact]
        public void AFolderListsItsImagesWithTheirMetadataStoredAndLeavesTheOtherFilesOut()
        {
            // Two images, the program's sidecar of one, an XMP file and a text file.
            var folder = Path.Combine(TestApplicationPaths.Root, "Shots");
            Directory.CreateDirectory(folder);
            foreach (var name in new[] { "a.jpg", "b.jpg" })
            {
                using (var bitmap = new Bitmap(8, 6))
                {
                    bitmap.Save(Path.Combine(folder, name), ImageFormat.Jpeg);
                }
            }
            File.WriteAllText(Path.Combine(folder, "a.jpg.dop"), "<dop/>");
            File.WriteAllText(Path.Combine(folder, "a.xmp"), "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"/>");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes");

            // As the file browser shows a folder: its plug-in builds the list, which is loaded in
            // the background.
            var plugin = Locator.Value.GetModule<IImportPlugin>("FileSystemPlugin");
            var list = (IAsynchronousLoadingList)plugin.BuildListFromUri(plugin.BuildUri(folder));
            var done = new ManualResetEventSlim();
            list.LoadingStatusChanged += l => { if (l.LoadingStatus != ListLoadingStatus.Loading) done.Set(); };
            Locator.Value.GetModule<ListBackgroundLoadingService>().RequestBackgroundLoading(list);

            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(ListLoadingStatus.Loaded, list.LoadingStatus);
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, ((IDopList)list).Items.Select(i => i.Name).OrderBy(n => n));

            // Their metadata, read from the files, is stored in the catalogue.
            var rows = new List<string>();
            using (var connection = new SQLiteConnection("data source=\"" + TestProgram.Locator.GetService<IDopDatabaseService>().DatabaseFullPath + "\""))
            {
                connection.Open();
                using (var command = new SQLiteCommand("select s.Name, m.Width, m.Height, m.IsUpToDate from Sources s join Metadatas m on m.SourceId = s.Id " +
                    "join Folders f on f.Id = s.FolderId where f.Name = 'Shots' order by s.Name", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(string.Join(" ", reader[0], reader[1], reader[2], reader[3]));
                    }
                }
            }
            Assert.Equal(new[] { "a.jpg 8 6 True", "b.jpg 8 6 True" }, rows);
        }
    }
}
