/*
 * Checks the settings IO services against files on disk. Preset files are read into correction
 * settings and saved back, an import never overwrites an existing preset, a restricted preset is
 * read only when the licence check allows a required product, and a sidecar is written beside its
 * image and read again. The locator is built once for the class and supplies the preset service.
 * The restricted-preset and sidecar tests build their reader or service directly and feed it Moq
 * objects. Each preset test calls InitService only after its files are written, and calls
 * CloseService in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using DopCorrectionEngine.Settings.IO.Presets.Readers;
using DopCorrectionEngine.Settings.IO.Services;
using DopCorrectionEngine.Settings.IO.Sidecars.Readers;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZaActivation;
using Moq;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Xunit;

namespace DopCorrectionEngine.Settings.Tests
{
    /// <summary>The 11.0 sidecar reader as 081 declares it (081 builds apart from this part).</summary>
    public class SidecarReader11 : LuaSidecarReaderBase
    {
        /// <summary>
        /// Passes the same version twice to the base reader, and the Settings string below declares
        /// Version "11.0"; the sidecar test reads that value back as the sidecar's Version.
        /// </summary>
        public SidecarReader11() : base(new Version(11, 0), new Version(11, 0)) { }
    }

    public class SettingsIOTests
    {
        /// <summary>
        /// A static readonly initializer runs once, when the class is first used, so the registry
        /// is filled and Initialize runs only once for every test in this class.
        /// </summary>
        private static readonly IServiceLocator Locator = InitLocator();

        /// <summary>
        /// Every RegisterAssembly and RegisterType call has to come before Initialize;
        /// Services.Helper.ServiceLocator then returns the locator that was built.
        /// </summary>
        private static IServiceLocator InitLocator()
        {
            // As the program starts: the settings service (082), the correction engine (074) and
            // this part's services and readers, found by MEF.
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(CorrectionSettings).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(PresetService).Assembly);
            // Registered by type, so IApplicationPaths and the activation service resolve to these
            // types, and PresetsPath and Root point into the test's own folders.
            ServiceLocatorInitializer.Registry.RegisterType(typeof(TestApplicationPaths));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(TestActivationService));
            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
        }

        /// <summary>
        /// Base and Overrides end up flat in one set of correction settings: the tests read
        /// ExposureAmount 0.5 from Base and VignettingActive true from Overrides by key.
        /// </summary>
        private const string Settings = "Settings = { Version = \"11.0\", Base = { ExposureAmount = 0.5, Name = \"warm\" }, Overrides = { VignettingActive = true } }";

        [Fact]
        public void PresetFileIsReadIntoSettingsAndSavedBack()
        {
            var paths = Locator.GetModule<IApplicationPaths>();
            var service = Locator.GetService<IPresetService>();
            Directory.CreateDirectory(Path.Combine(paths.PresetsPath, "Portrait"));
            var file = Path.Combine(paths.PresetsPath, "Portrait", "Warm.preset");
            // Wraps Settings in a preset with a localized display name; the category asserted
            // below comes from the "Portrait" subfolder, not from the file text.
            File.WriteAllText(file, "Preset = { Version = \"11.0\", LocalizedInfo = { en = { DisplayName = \"Warm light\" } }, " + Settings + " }\n");

            // A flat "Ace" preset (global assignments) shares the extension; each reader keeps to its own format.
            File.WriteAllText(Path.Combine(paths.PresetsPath, "Flat.preset"), "ExposureAmount = 0.25\n");

            // Reads the presets folder, so the files above have to exist before this call.
            service.InitService();
            try
            {
                // Single fails if the file was read twice or not at all.
                var preset = service.Presets.Single(p => p.StoragePath == file);
                Assert.Same(service.NoCorrection, service.Presets.First());
                // Exactly one preset has ExposureAmount 0.25: the flat file. The ContainsKey guard
                // keeps presets without that key, such as NoCorrection, from throwing.
                Assert.Single(service.Presets, p => 0.25.Equals(p.CorrectionSettings.ContainsKey("ExposureAmount") ? p.CorrectionSettings["ExposureAmount"] : null));
                Assert.Equal("Warm light", preset.DisplayName);
                Assert.Equal("Portrait", preset.Category);
                Assert.Equal(0.5, Convert.ToDouble(preset.CorrectionSettings["ExposureAmount"]));
                Assert.Equal(true, preset.CorrectionSettings["VignettingActive"]);

                Assert.True(service.SavePreset(preset.CorrectionSettings, "Copy.preset"));
                var copy = service.ReadFromFile(Path.Combine(paths.PresetsPath, "Copy.preset"));
                Assert.Equal(((CorrectionSettings)preset.CorrectionSettings).ComputeHash(), ((CorrectionSettings)copy.CorrectionSettings).ComputeHash());
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the service open for
                // the next test, which shares the static locator.
                service.CloseService();
            }
        }

        [Fact]
        public void ImportKeepsAnExistingPresetOfTheSameBaseName()
        {
            var service = Locator.GetService<IPresetService>();
            var folder = Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "Imported")).FullName;
            var existing = Path.Combine(folder, "Cool.preset");
            File.WriteAllText(existing, "ExposureAmount = 0.5\n");
            // The source lies in another folder and has another extension, but its base name
            // "Cool" matches the existing preset.
            var source = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "Downloads")).FullName, "Cool.txt");
            File.WriteAllText(source, "ExposureAmount = 0.75\n");

            service.InitService();
            try
            {
                // The imported file would be written as Cool.preset: the user's preset stays.
                Assert.Empty(service.ImportPresets(new[] { source }, folder));
                // The text is still the original 0.5, not the source's 0.75, so the file was
                // neither rewritten nor replaced.
                Assert.Equal("ExposureAmount = 0.5\n", File.ReadAllText(existing));
            }
            finally
            {
                service.CloseService();
            }
        }

        [Fact]
        public void RestrictedPresetIsWithheldUnlessTheLicenceAllowsOneRequiredProduct()
        {
            var file = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "Restricted")).FullName, "Film.preset");
            // Two product and edition pairs; the reader is expected to accept the preset when the
            // licence allows either of them.
            File.WriteAllText(file, "RestrictedPreset = { RequiredProducts = { { ProductName = \"FilmPack\", ProductEdition = \"Elite\" }, { ProductName = \"OpticsPro\", ProductEdition = \"Elite\" } }, Preset = { Version = \"11.0\", " + Settings + " } }\n");

            // The licence stand-in refuses every product: the preset is not read at all.
            Assert.Null(new RestrictedLuaPresetReader(PresetRestriction.Instance).ReadFromFilePath(file));

            // Only the second pair is set up, and Moq returns false for the first, so this shows
            // that one allowed pair is enough.
            var licence = new Mock<IPresetRestriction>();
            licence.Setup(r => r.IsPresetAllowed("OpticsPro", "Elite")).Returns(true);
            var preset = new RestrictedLuaPresetReader(licence.Object).ReadFromFilePath(file);
            Assert.Equal(file, preset.StoragePath);
            Assert.Equal(0.5, Convert.ToDouble(preset.CorrectionSettings["ExposureAmount"]));
        }

        [Fact]
        public void SidecarIsSavedNextToTheImageAndReadAgain()
        {
            // The image bytes are arbitrary; only the path matters, because the sidecar is named
            // after it.
            var image = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplicationPaths.Root, "Images")).FullName, "photo.jpg");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            // Built from the same Settings string, so its hash can be compared with the settings
            // read back from the sidecar.
            var settings = (CorrectionSettings)CorrectionSettings.Deserialize(Settings, ImageType.Rgb);
            var item = new Mock<IDopInputItem>();
            item.SetupGet(i => i.Guid).Returns(Guid.NewGuid());
            item.SetupGet(i => i.Name).Returns("photo.jpg");
            item.SetupGet(i => i.Rotation).Returns(ImageRotation.Clockwise90);
            item.SetupGet(i => i.Settings).Returns(settings);
            // No output items, so the sidecar holds just this one input item.
            item.SetupGet(i => i.OutputItems).Returns(new IDopOutputItem[0]);
            var source = new Mock<IDopFileSource>();
            source.SetupGet(s => s.FullPath).Returns(image);
            source.SetupGet(s => s.IsAvailable).Returns(true);
            source.SetupGet(s => s.Guid).Returns(Guid.NewGuid());
            source.SetupGet(s => s.Items).Returns(new IDopItem[] { item.Object });

            // One reader, no upgraders, and a loose Moq database that returns defaults.
            var service = new SidecarService(new ISidecarReader[] { new SidecarReader11() }, new ISidecarUpgrader[0], Mock.Of<IDopDatabaseService>());
            var prompt = false;
            // The file is written as the image path plus ".dop", which the next line checks.
            Assert.Equal(SidecarSaveStatus.Success, service.SaveForFileSource(source.Object, ref prompt));
            Assert.True(File.Exists(image + ".dop"));
            Assert.True(service.SourceHasSidecar(source.Object));

            var sidecar = service.ReadFromFileSource(source.Object);
            Assert.Equal("11.0", sidecar.Version);
            var read = sidecar.FileSource.InputItems.Single();
            Assert.Equal(item.Object.Guid, read.Uuid);
            // The rotation comes back as an int, so the enum is cast for the comparison.
            Assert.Equal((int)ImageRotation.Clockwise90, read.Rotation);
            Assert.Equal(settings.ComputeHash(), ((CorrectionSettings)read.CorrectionSettings).ComputeHash());

            // A disabled service writes nothing yet reports success.
            File.Delete(image + ".dop");
            // Turning the service off makes the save report Success even though no file appears.
            service.Enabled = false;
            Assert.Equal(SidecarSaveStatus.Success, service.SaveForFileSource(source.Object, ref prompt));
            Assert.False(File.Exists(image + ".dop"));
        }
    }
}
