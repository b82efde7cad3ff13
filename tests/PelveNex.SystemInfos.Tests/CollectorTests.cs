/*
 * Checks the system-information collectors on the machine running the tests. Results depend on the
 * platform: on Windows, WMI-backed fields and the processor list must be filled. Elsewhere the
 * collectors must give null, zero or empty results instead of throwing. Fields that don't depend
 * on WMI are checked on every platform.
 */
using System;
using LandeZa.OpticsPro.Statistic.Collector;
using PelveNex.SystemInfos;
using Xunit;

namespace PelveNex.SystemInfos.Tests
{
    public class CollectorTests
    {
        /// <summary>
        /// Chooses the expected results, since the collectors depend on WMI, which exists only on
        /// Windows.
        /// </summary>
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        [Fact]
        public void OSInfoHoldsThisMachinesSystem()
        {
            OSInfo info = OSInfoCollector.GetOSInfo();

            Assert.False(string.IsNullOrEmpty(info.name));
            Assert.False(string.IsNullOrEmpty(info.version));
            // Architecture is a fixed string derived from Environment.Is64BitOperatingSystem.
            Assert.Equal(Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit", info.architecture);
            if (IsWindows)
            {
                Assert.False(string.IsNullOrEmpty(info.language));
                Assert.True(info.totalVisibleMemorySize > 0);
            }
            else
            {
                // Without WMI the language read throws past its fallback, and the collector keeps
                // only the fields filled before it.
                Assert.Null(info.language);
                Assert.Equal(0UL, info.totalVisibleMemorySize);
            }
        }

        [Fact]
        public void HardwareListsHoldThisMachinesDevicesOrNothing()
        {
            var processors = ProcessorInfoCollector.GetProcessorsInfo();
            var videoCards = VideoCardInfoCollector.GetVideoCardsInfo();
            var monitors = MonitorInfoCollector.GetMonitorsInfo();

            // The video card list is never null, even when it ends up empty.
            Assert.NotNull(videoCards);
            // Monitors may be missing, but any that are listed have positive width and height.
            Assert.All(monitors, m => Assert.True(m.width > 0 && m.height > 0));
            if (IsWindows)
            {
                Assert.NotEmpty(processors);
                Assert.All(processors, p => Assert.True(p.nbCores >= 1 && !string.IsNullOrEmpty(p.name)));
            }
            else
            {
                // WMI queries fail here; the collectors log and give empty lists.
                Assert.Empty(processors);
                Assert.Empty(videoCards);
            }
        }
    }
}
