/*
 * Gathers hardware and display facts once, on the first GetAnalytics call, and returns the same
 * dictionary on every later call. Creation happens under syncLock, so concurrent first calls fill
 * the dictionary only once. The three update methods then add CPU, memory and OpenCL data, per-GPU
 * data and per-display data. Each reports a total count but details at most the first two items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using Solvanex.Analytics.Interfaces;
using LandeZa.OpticsPro.Statistic.Collector;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.SystemInfos;

namespace LandeZa.OpticsPro.Analytics
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserSystemInfoAnalyticsProvider : IAnalyticsProvider
    {
        #region IAnalyticsProvider Members

        public ProviderCompatibility Compatibility
        {
            get { return ProviderCompatibility.Startup; }
        }

        public IDictionary<string, object> GetAnalytics()
        {
            lock (this.syncLock)
            {
                // A null values field marks the data as not yet collected. The dictionary is
                // assigned before the update methods fill it.
                if (this.values == null)
                {
                    this.values = new Dictionary<string, object>();

                    this.UpdateSystemInfo();
                    this.UpdateVideoCardsInfo();
                    this.UpdateDisplayInfo();
                }
            }

            // The shared dictionary itself is returned, not a copy.
            return this.values;
        }

        #endregion

        #region Private Methods

        private void UpdateSystemInfo()
        {
            OSInfo osInfo = OSInfoCollector.GetOSInfo();
            MemoryInfo memoryInfo = MemoryInfoCollector.GetMemoryInfo();
            List<ProcessorInfo> processorsInfo = ProcessorInfoCollector.GetProcessorsInfo();

            this.values["Architecture"] = osInfo.architecture;
            // Requires at least one processor entry, and model and speed come from the first entry
            // only.
            this.values["CPU model"] = processorsInfo[0].name;
            // Frequency is divided by 1024 and rounded to one decimal, so 3400 gives 3.3203 and
            // then 3.3.
            this.values["CPU speed"] = Math.Round(processorsInfo[0].frequency / 1024F, 1);
            // Entry count times the first entry's core count, so two entries of 4 cores each give
            // 8.
            this.values["CPU count"] = (int)(processorsInfo.Count * processorsInfo[0].nbCores);
            // Divided by 1024 twice, so 17179869184 gives 16384.
            this.values["Memory size"] = (int)(memoryInfo.totalPhysicalSize / 1024 / 1024);
            // Swap is the commit limit minus the visible memory size, scaled down the same way.
            this.values["Swap size"] = (int)((osInfo.commitLimit - osInfo.totalVisibleMemorySize) / 1024 / 1024);
            this.values["OpenCL is available"] = EngineInitializer.Instance.EngineSettings.OpenClAvailable;
        }

        private void UpdateVideoCardsInfo()
        {
            List<VideoCardInfo> videoCardsInfo = VideoCardInfoCollector.GetVideoCardsInfo();
            IEnumerable<PelveNex.CorrectionEngine.Interfaces.Initialization.IOpenCLDeviceInitDetails> openClDeviceInfos = EngineInitializer.Instance.EngineSettings.GetOpenCLDeviceInitInfos();

            this.values["GPU count"] = videoCardsInfo.Count;

            // Only GPU1 and GPU2 get detailed keys, while GPU count still reports every card.
            for (int i = 0; i < MaxGraphicCards && i < videoCardsInfo.Count; i++)
            {
                VideoCardInfo videoCardInfo = videoCardsInfo[i];
                string gpu = string.Format("GPU{0}", i + 1);
                this.values[string.Format("{0} model", gpu)] = videoCardInfo.name;
                this.values[string.Format("{0} memory", gpu)] = (int)videoCardInfo.videoRAM;
                this.values[string.Format("{0} PerfRank", gpu)] = videoCardInfo.performanceRank;

                string openCLVersion = string.Empty;
                // Picks the first OpenCL device whose name equals the card's processor string.
                var openClDeviceInfo = openClDeviceInfos.FirstOrDefault(o => o.DeviceName == videoCardInfo.processor);
                if (openClDeviceInfo != null && !string.IsNullOrEmpty(openClDeviceInfo.PlatformVersion))
                {
                    // Keeps only the matched OpenCL prefix, so a platform version of "OpenCL 1.2
                    // CUDA" gives "OpenCL 1.2". A failed match leaves an empty string.
                    openCLVersion = this.openCLRegex.Match(openClDeviceInfo.PlatformVersion).Value;
                }
                this.values[string.Format("{0} OpenCL version", gpu)] = openCLVersion;
            }
        }

        private void UpdateDisplayInfo()
        {
            List<MonitorInfo> monitorsInfo = MonitorInfoCollector.GetMonitorsInfo();

            this.values["Display count"] = monitorsInfo.Count;

            for (int i = 0; i < MaxDisplays && i < monitorsInfo.Count; i++)
            {
                MonitorInfo monitorInfo = monitorsInfo[i];
                string display = string.Format("Display{0}", i + 1);
                this.values[string.Format("{0} model", display)] = monitorInfo.name;
                this.values[string.Format("{0} width", display)] = (int)monitorInfo.width;
                this.values[string.Format("{0} height", display)] = (int)monitorInfo.height;
                this.values[string.Format("{0} resolution", display)] = (int)monitorInfo.resolution;
                // A resolution strictly above 96 counts as HiRes, so 96 gives false and 120 gives
                // true.
                this.values[string.Format("{0} HiRes", display)] = ((int)monitorInfo.resolution > HighResolutionThreshold);
            }
        }
        #endregion

        #region Fields

        private const int HighResolutionThreshold = 96;
        private const int MaxGraphicCards = 2;
        private const int MaxDisplays = 2;

        private readonly object syncLock = new object();
        /// <summary>
        /// IgnoreCase lets lowercase or mixed-case prefixes match as well.
        /// </summary>
        private readonly Regex openCLRegex = new Regex(@"(OpenCL\s*\d+.\d+)", RegexOptions.IgnoreCase);

        private IDictionary<string, object> values;

        #endregion
    }
}
