using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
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
    /// <summary>What the built program's folder ships for its jobs (issue 25), and the verbose log key.</summary>
    public class ProgramFolderTests
    {
        private static readonly string Program = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ProgramFolderTests).Assembly.Location), "../../../../062_LandeZaOpticsPro/bin/Debug"));

        /// <summary>
        /// Runs in a domain based in the built program's folder: its assemblies, and SQLite's native
        /// library, come from there.
        /// </summary>
        public class InProgramFolder : MarshalByRefObject
        {
            public long OpenCatalogue(string path)
            {
                // The catalogue a new installation starts with (DatabaseService's resource).
                File.WriteAllBytes(path, LandeZa.OpticsPro.Properties.Resources.OpticsProDBv7);
                Assert.True(DOPDB.Instance.OpenDatabase(path));
                DOPDB.Instance.Terminate(false);
                return DOPDB.DatabaseVersion;
            }
        }

        [Fact]
        public void TheCatalogueOpensFromTheProgramsFolder()
        {
            var domain = AppDomain.CreateDomain("GartaRix", null, new AppDomainSetup { ApplicationBase = Program });
            try
            {
                var program = (InProgramFolder)domain.CreateInstanceFromAndUnwrap(typeof(InProgramFolder).Assembly.Location, typeof(InProgramFolder).FullName);
                Assert.Equal(DatabaseService.CurrentVersion, program.OpenCatalogue(Path.Combine(Directory.CreateDirectory(TestApplicationPaths.Root).FullName, "Program.opdb")));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TheRawExportPresetsReadIntoTheirIccRendering()
        {
            var presets = TestProgram.Locator.GetService<IPresetService>();
            foreach (var preset in new[] { "ExportLinear|ICCRawLin", "ExportFidelity|ICCRawFid" })
            {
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
            TestProgram.Start();
            var rule = new LoggingRule("*", NLog.LogLevel.Info, new MemoryTarget());
            LogManager.Configuration.LoggingRules.Add(rule);

            typeof(BaseCommand).GetMethod("ExecutedRoutedEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(command, new object[] { null, null });

            Assert.True(rule.IsLoggingEnabledForLevel(NLog.LogLevel.Trace));
            LogManager.Configuration.LoggingRules.Remove(rule);
        }
    }
}
