/*
 * Writes one block of hardware and runtime details to a given logger: the named assembly's
 * version, the operating system, memory, processors, video cards, displays and the .NET version.
 * All collectors run first, then each value is formatted into its own Info line. The whole body
 * sits in one try. An exception anywhere, such as an empty processor list making processorInfo[0]
 * throw, logs one error and skips every line not yet written.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Statistic.Collector;
using PelveNex;
using PelveNex.Logger;
using PelveNex.SystemInfos;
using PelveNex.SystemInfos.Collectors;
using System.Reflection;

namespace LandeZa.OpticsPro.DopCommon
{
    public static class SystemInfos
    {
        public static void LogSystemInfos(ILogger logger, AssemblyName assemblyName)
        {
            // Null arguments throw before the try, so they are the only failures that reach the
            // caller.
            if (logger == null)
                throw new ArgumentNullException("logger");

            if (assemblyName == null)
                throw new ArgumentNullException("assemblyName");

            try
            {
                // Collection happens before any line is logged, so a collector failure leaves no
                // partial header.
                MemoryInfo memoryInfo = MemoryInfoCollector.GetMemoryInfo();
                List<MonitorInfo> monitorInfoInfo = MonitorInfoCollector.GetMonitorsInfo();
                OSInfo osInfo = OSInfoCollector.GetOSInfo();
                List<ProcessorInfo> processorInfo = ProcessorInfoCollector.GetProcessorsInfo();
                List<VideoCardInfo> videoCardInfo = VideoCardInfoCollector.GetVideoCardsInfo();

                //  Log l'entête
                logger.Info("{0} version: {1}",
                            assemblyName.Name,
                            assemblyName.Version
                    );

                // The platform label is fixed text, not read from the collected OS data.
                logger.Info("Platform: {0}", "Win");

                //  Log du OS
                logger.Info("OS name: {0} {1} ({2})",
                            osInfo.name,
                            osInfo.edition,
                            osInfo.version
                    );

                logger.Info("OS architecture: {0}", osInfo.architecture);
                logger.Info("OS language: {0}", osInfo.language);

                // Swap is derived as commit limit minus visible memory and divided by 1048576, so
                // a difference of 2147483648 prints 2048.
                logger.Info("OS swap size: {0} MB",
                            (osInfo.commitLimit - osInfo.totalVisibleMemorySize) /
                            (1024 * 1024)
                    );

                // Minimum and maximum are printed only when either is non-zero, and without the
                // 1048576 division used for the other sizes.
                if (osInfo.minSwapSize != 0 || osInfo.maxSwapSize != 0)
                {
                    logger.Info("OS swap size min: {0} MB", osInfo.minSwapSize);
                    logger.Info("OS swap size max: {0} MB", osInfo.maxSwapSize);
                }

                logger.Info("OS total virtual memory size (ram+swap): {0} MB",
                            osInfo.commitLimit / (1024 * 1024));

                logger.Info("OS supported physical memory: {0} MB",
                            osInfo.totalVisibleMemorySize / (1024 * 1024));

                //  Logue le taille de la mémoire physique
                logger.Info("MEMORY size: {0} MB", (int)(memoryInfo.totalPhysicalSize / (1024 * 1024)));

                //  Logue les informations du processeur
                logger.Info("CPU model: {0}", processorInfo[0].name);
                // Frequency is divided by 1024, so a value of 3072 prints 3.
                logger.Info("CPU frequency: {0} GHz", (processorInfo[0].frequency / 1024f));

                //  On considère que tous les CPU ont le même nb de coeurs
                logger.Info("CPU count: {0}", (int)(processorInfo.Count * processorInfo[0].nbCores));

                //  Logue les informations des cartes 3d
                logger.Info("GPU count: {0}", videoCardInfo.Count);

                // Writes one group of three lines per video card, after the total count.
                foreach (VideoCardInfo videoCard in videoCardInfo)
                {
                    logger.Info("GPU model: {0}", videoCard.name);
                    logger.Info("GPU memory: {0} MB", (int)videoCard.videoRAM);
                    logger.Info("GPU perf rank: {0}", videoCard.performanceRank);
                }

                //  Logue les informations des écrans
                logger.Info("DISPLAY count: {0}", monitorInfoInfo.Count);

                foreach (MonitorInfo monitor in monitorInfoInfo)
                {
                    logger.Info("DISPLAY model: {0}", monitor.name);

                    // Width and height are truncated to int before formatting.
                    logger.Info("DISPLAY size: {0} x {1} ({2} bits)",
                                (int)(monitor.width),
                                (int)(monitor.height),
                                monitor.bitsPerPixel
                        );

                    logger.Info("DISPLAY resolution: {0}", monitor.resolution);
                }

                // Read from a shared collector instance supplied by SingletonProviderBase.
                logger.Info(".Net version : {0}",
                    SingletonProviderBase<DotNetFrameworkCollector, PelveNex.SystemInfos.Interfaces.IDotNetFrameworkCollector>.Instance.Version
                    );
            }
            catch (Exception ex)
            {
                // If we get an exception just display an error
                logger.Error(ex, "LogSystemInfos error: {0} - {1}", ex.Message, ex);
            }
        }
    }
}
