using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DopCorrectionEngine.Settings.IO.Services;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CommandLine;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Services;
using NLog;
using NLog.Config;
using NLog.Targets;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// The thumbnail service (062 in the program, WPF-bound): thumbnails with no bitmap, which ask
    /// the service for their refresh as 062's do; the requests are kept.
    /// </summary>
    public class TestThumbnailService : IThumbnailService
    {
        public readonly System.Collections.Concurrent.ConcurrentBag<IThumbnail> Refreshed = new System.Collections.Concurrent.ConcurrentBag<IThumbnail>();
        public IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject)
        {
            var thumbnail = new Moq.Mock<IThumbnail>();
            thumbnail.Setup(t => t.RequestThumbnailRefresh()).Callback(() => RequestThumbnailRefresh(thumbnail.Object));
            return thumbnail.Object;
        }
        public void CancelThumbnail(IThumbnail hasThumbnailObject) { }
        public void RequestThumbnailRefresh(IThumbnail thumbnail) { Refreshed.Add(thumbnail); }
        public void RequestCorrectedThumbnail(IThumbnail thumbnail) { }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>
    /// The OpticsPro licence feature (085's OpticsProAllFeature in the program, which needs 085's own
    /// activation service): not activated.
    /// </summary>
    public class TestOpticsProFeatureExport
    {
        [Export(typeof(IOpticsProFeature))]
        public IOpticsProFeature Feature { get; } = new Moq.Mock<IOpticsProFeature>().Object;
    }

    /// <summary>A command-line launcher for the "test" mode, which records what it launched.</summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestModeLauncher : ICommandLineLauncher
    {
        public readonly List<ICommandLineLauncherOptions> Launched = new List<ICommandLineLauncherOptions>();
        public bool CanLaunch(ICommandLineLauncherOptions options) => options.Mode == "test" && options.Files.Any();
        public void Launch(ICommandLineLauncherOptions options) { Launched.Add(options); }
        public string GetStartupMethodAnalytics(ICommandLineLauncherOptions options) => "test mode";
    }

    /// <summary>
    /// The program started once for all tests (the service locator is one per process), with the
    /// real services that load without WPF: the settings upgrader service and the start-up service
    /// (062), the database service (062, which writes a new catalogue from the program's resource)
    /// and the preset service (029). Tests needing other parts register them after the start; the
    /// stand-ins of the licence feature (which 074's watermark validator, composed at the start,
    /// imports) and of the selection service (one for all tests) are registered with it.
    /// </summary>
    public static class TestProgram
    {
        public static readonly string Image = Path.Combine(TestApplicationPaths.Root, "image.nef");

        /// <summary>The locator's log of the start (the services' init messages).</summary>
        public static readonly MemoryTarget StartLog = new MemoryTarget { Layout = "${message}" };

        private static readonly Lazy<AppStartup> Startup = new Lazy<AppStartup>(() =>
        {
            var configuration = LogManager.Configuration ?? new LoggingConfiguration();
            configuration.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, StartLog, "ServiceLocator");
            LogManager.Configuration = configuration;

            Directory.CreateDirectory(TestApplicationPaths.Root);
            File.WriteAllText(Image, "");

            var registry = ServiceLocatorInitializer.Registry;
            foreach (var assembly in new[] { typeof(ICorrectionSettingsService).Assembly, typeof(CorrectionSettings).Assembly, typeof(PresetService).Assembly })
            {
                Assert.True(registry.RegisterAssembly(assembly));
            }
            foreach (var type in new[]
            {
                typeof(UpgraderService), typeof(AppStartupService), typeof(DatabaseService), typeof(DbVersionReader),
                typeof(TestApplicationPaths), typeof(TestActivationService), typeof(TestThumbnailService), typeof(TestModeLauncher),
                typeof(TestOpticsProFeatureExport), typeof(TestSelectionManagerExport),
            })
            {
                Assert.True(registry.RegisterType(type));
            }

            // Under Mono the program's settings can't be saved with the film strip window's place
            // (WindowsBase's RectConverter throws): that one setting is left out here.
            LandeZa.OpticsPro.Properties.Settings.Default.PropertyValues.Remove("FSWindowRect");
            LandeZa.OpticsPro.Properties.Settings.Default.Properties.Remove("FSWindowRect");

            var startup = new AppStartup(new[] { "-m", "test", Image }, TestApplicationPaths.Root, registry);
            startup.Initialize();
            return startup;
        });

        public static AppStartup Start()
        {
            return Startup.Value;
        }

        public static IServiceLocator Locator
        {
            get
            {
                Start();
                return PelveNex.Extensibility.Services.Helper.ServiceLocator();
            }
        }
    }

    /// <summary>The start's service init order (job A1).</summary>
    public class ServiceStartTests
    {
        [Fact]
        public void ServicesStartInTheirOrderAndTheCommandLineGoesToItsLauncher()
        {
            var startup = TestProgram.Start();

            var started = TestProgram.StartLog.Logs.Where(l => l.StartsWith("Initializing service")).ToList();
            Func<string, int> position = name => started.FindIndex(l => l.StartsWith("Initializing service '" + name + "'"));
            Assert.True(position("UpgraderService") >= 0);
            Assert.True(position("UpgraderService") < position("AppStartupService"));
            Assert.True(position("AppStartupService") < position("DatabaseService"));
            Assert.True(position("DatabaseService") < position("PresetService"));

            // The database service wrote a new catalogue from the program's resource, at the
            // version it expects, and opened it.
            var locator = TestProgram.Locator;
            var database = (DatabaseService)locator.GetService<IDopDatabaseService>();
            Assert.True(database.IsDatabaseOpened);
            using (var connection = new SQLiteConnection("data source=\"" + database.DatabaseFullPath + "\""))
            {
                connection.Open();
                using (var command = new SQLiteCommand("pragma user_version", connection))
                {
                    Assert.Equal(DatabaseService.CurrentVersion, (long)command.ExecuteScalar());
                }
            }
            Assert.NotNull(locator.GetService<IPresetService>().NoCorrection);

            // Once started, the command line goes to the launcher of its mode.
            var launcher = (TestModeLauncher)startup.Started();
            Assert.Equal(new[] { TestProgram.Image }, launcher.Launched.Single().Files);

            // The services stay up for the other tests.
        }
    }
}
