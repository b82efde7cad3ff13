using System;
using System.Threading;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Services;
using ProgramTestSupport;
using Solvanex.Analytics.Interfaces;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// An external selection (job B3) kept up to date while it is shown: the selection manager (062)
    /// starts the watcher of the list made current.
    /// </summary>
    public class ExternalSelectionWatchingTests
    {
        [Fact]
        public void TheSelectionManagerStartsTheWatcherOfAnExternalSelectionMadeCurrent()
        {
            // A selection as 005's handler makes it (its services from the program's locator).
            Assert.NotNull(FolderListingTests.Locator.Value);
            var selection = new EFDOPExternalSelection { Name = "Lightroom", CreationDate = DateTime.UtcNow };
            var refreshed = new ManualResetEventSlim();
            selection.PropertyChanged += (sender, e) => { if (e.PropertyName == "Name") refreshed.Set(); };
            var manager = new DopSelectionManager(new Lazy<IAnalyticsService>(() => null), new TestActivationService());

            manager.CurrentList = selection;

            // The watcher refreshes the name (its creation date, told relative to now) every 10 s.
            try
            {
                Assert.True(refreshed.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                manager.CurrentList = null;
            }
        }
    }
}
