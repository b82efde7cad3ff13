/*
 * Checks engine start-up and the calibration module catalogue. EngineInitializer is a process-wide
 * singleton, so the first test must end with Deinitialize. It checks the pool sizes, thread count
 * and OpenCL switch the settings report once running, and that Deinitializing fires while the
 * engine still runs. The second test gives ModulesHelper an unreachable catalogue path.
 */
namespace PelveNex.CorrectionEngine.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using PelveNex.CorrectionEngine.Calibration;
    using PelveNex.CorrectionEngine.Initialization;
    using Xunit;

    public class InitializationTests
    {
        [Fact]
        public void The_engine_starts_once_with_its_pools_and_raises_Deinitializing_while_still_running()
        {
            var engine = EngineInitializer.Instance;
            // With zeros for the first two arguments, the asserts below find the tile pool at its
            // default size and the thread count at the processor count, while 768 becomes the
            // algorithm pool size.
            var settings = new CorrectionEngineSettings(0, 0, 768, null, null, null, null, null);
            engine.Initialize(settings);

            Assert.Same(settings, engine.EngineSettings);
            Assert.Equal(settings.TilePoolDefaultSize, settings.TilePoolActualSize);
            Assert.Equal(768u, settings.AlgoPoolActualSize);
            Assert.Equal((uint)Environment.ProcessorCount, settings.ThreadCount);
            Assert.Empty(settings.GetFramePack());
            // Turning OpenCL on only holds where it is available.
            settings.OpenClEnabled = true;
            Assert.Equal(settings.OpenClAvailable, settings.OpenClEnabled);
            // A second Initialize while running throws instead of replacing the settings.
            Assert.Throws<InvalidOperationException>(() => engine.Initialize(new CorrectionEngineSettings(1, 1, 1, null, null, null, null, null)));

            bool runningWhenRaised = false;
            // The handler reads IsInitialized during the event, so the assert below shows the
            // event comes before shutdown.
            engine.Deinitializing += () => runningWhenRaised = engine.IsInitialized;
            engine.Deinitialize();

            Assert.True(runningWhenRaised);
            Assert.Null(engine.EngineSettings);
        }

        [Fact]
        public void A_catalogue_that_cannot_be_opened_gives_no_handle_no_version_and_no_modules()
        {
            // The file sits under a random folder that doesn't exist, so it can't be opened.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "CAFList110.db");
            Version version;

            Assert.Equal(IntPtr.Zero, ModulesHelper.Instance.LoadCafList(missing));
            // A zero handle gives false and leaves the version null.
            Assert.False(ModulesHelper.Instance.GetCafListVersion(IntPtr.Zero, out version));
            Assert.Null(version);
            Assert.False(ModulesHelper.Instance.GetAllModules(missing).Any());
        }
    }
}
