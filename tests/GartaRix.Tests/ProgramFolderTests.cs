/*
 * Checks what the built program's Debug folder ships, reached by a relative path from this test
 * assembly. The catalogue test runs in a separate AppDomain based in that folder, so the program's
 * assemblies and SQLite's native library load from there; only the version number crosses back.
 * The other tests read the GartaRix assembly's pack resources, read the RAW export presets through
 * the started test program's preset service, and call the verbose trace command's handler by
 * reflection to see an added rule lowered to Trace.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands;
using NLog;
using NLog.Config;
using NLog.Targets;
using ProgramTestSupport;
using Solvanex.UI.Commands;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>What the built program's folder ships for its jobs, and the verbose log key.</summary>
    public class ProgramFolderTests
    {
        /// <summary>
        /// Climbs four directories from the test assembly's folder to the program's Debug build, so
        /// these tests need that build present.
        /// </summary>
        private static readonly string Program = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ProgramFolderTests).Assembly.Location), "../../../../062_LandeZaOpticsPro/bin/Debug"));

        /// <summary>
        /// Runs in a domain based in the built program's folder: its assemblies, and SQLite's native
        /// library, come from there.
        /// </summary>
        public class InProgramFolder : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the other domain; the test calls it through a proxy, and only the
            /// returned long crosses back.
            /// </summary>
            public long OpenCatalogue(string path)
            {
                // The catalogue a new installation starts with (DatabaseService's resource).
                File.WriteAllBytes(path, LandeZa.OpticsPro.Properties.Resources.OpticsProDBv7);
                Assert.True(DOPDB.Instance.OpenDatabase(path));
                // The catalogue is closed before the domain is unloaded; the version is still read
                // afterwards from the static property.
                DOPDB.Instance.Terminate(false);
                return DOPDB.DatabaseVersion;
            }
        }

        [Fact]
        public void TheCatalogueOpensFromTheProgramsFolder()
        {
            // ApplicationBase makes the new domain look for assemblies in the program folder
            // first.
            var domain = AppDomain.CreateDomain("GartaRix", null, new AppDomainSetup { ApplicationBase = Program });
            try
            {
                // Loads this test assembly by file into the new domain and returns a proxy to the
                // instance created there.
                var program = (InProgramFolder)domain.CreateInstanceFromAndUnwrap(typeof(InProgramFolder).Assembly.Location, typeof(InProgramFolder).FullName);
                // The catalogue's folder is created before the file is written into it; the
                // expected version comes from this domain's DatabaseService.
                Assert.Equal(DatabaseService.CurrentVersion, program.OpenCatalogue(Path.Combine(Directory.CreateDirectory(TestApplicationPaths.Root).FullName, "Program.opdb")));
            }
            finally
            {
                // Unloading in finally drops the domain and its loaded assemblies even when an
                // assertion fails.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TheImagesThatGartaRixAnd043And085LoadByPackUriAreInGartaRix()
        {
            // The expected keys: 4 splash languages, 15 ui images, 3 dictionary images and 2 more,
            // 24 in all.
            var images = "de en fr ja".Split(' ').Select(l => "ui/splash/splash-" + l + ".png")
                .Concat("labelgreen labeloff labelred processdone processerror processrunning processwaiting processwarning staron staroff loader_image_128 information error exclamation interrogation".Split(' ').Select(n => "ui/resources/" + n + ".png"))
                .Concat("preset_folder preset_preset ico_interrogation".Split(' ').Select(n => "dictionaries/resources/" + n + ".png"))
                .Concat(new[] { "resources/splashscreen.png", "dop256.ico" });
            using (var reader = new ResourceReader(typeof(AppStartup).Assembly.GetManifestResourceStream("GartaRix.g.resources")))
            {
                // ToDictionary throws on a duplicate key; the values here are streams, as the icon
                // cast below relies on.
                var resources = reader.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
                // Listing the missing names makes a failure show which images are absent.
                Assert.Empty(images.Where(i => !resources.ContainsKey(i)));
                // 043's sample images folder reads its 16x16 icon with System.Drawing.
                using (var icon = new Icon((Stream)resources["dop256.ico"], 16, 16))
                {
                    Assert.Equal(16, icon.Width);
                }
            }
        }

        [Fact]
        public void TheRawExportPresetsReadIntoTheirIccRendering()
        {
            var presets = TestProgram.Locator.GetService<IPresetService>();
            foreach (var preset in new[] { "ExportLinear|ICCRawLin", "ExportFidelity|ICCRawFid" })
            {
                // Each entry is split on '|': for "ExportLinear|ICCRawLin" the file read is
                // ExportLinear.preset and the expected rendering type is ICCRawLin.
                var settings = presets.ReadFromFile(Path.Combine(Program, preset.Split('|')[0] + ".preset")).CorrectionSettings;
                Assert.Equal(true, settings["ColorRenderingActive"]);
                Assert.Equal(preset.Split('|')[1], settings["ColorRenderingType"]);
            }
        }

        [Fact]
        public void TheVerboseTraceKeyLowersEveryLoggingRuleToTrace()
        {
            // Its constructor adds the Ctrl+Alt+F gesture, which needs WPF; its action doesn't.
            var command = FormatterServices.GetUninitializedObject(typeof(TraceLevelVerboseCommand));
            // Starting the program first makes sure a logging configuration exists to add the rule
            // to.
            TestProgram.Start();
            // At Info, Trace is off for this rule until the command runs.
            var rule = new LoggingRule("*", NLog.LogLevel.Info, new MemoryTarget());
            LogManager.Configuration.LoggingRules.Add(rule);

            // The handler is non-public on BaseCommand and is called with a null sender and null
            // arguments.
            typeof(BaseCommand).GetMethod("ExecutedRoutedEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(command, new object[] { null, null });

            Assert.True(rule.IsLoggingEnabledForLevel(NLog.LogLevel.Trace));
            // Removed so that later tests in the same process don't see the rule.
            LogManager.Configuration.LoggingRules.Remove(rule);
        }
    }
}
