/*
 * Builds a list of ProcessorInfo records, one per instance returned by Processor.GetInstances(),
 * with each record holding a name, maximum clock speed and core count. GetProcessorsInfo runs the
 * loop and passes each instance to three private readers. Each reader catches its own exception,
 * logs the message and stack trace, and returns a fallback value, so one failed property does not
 * drop that processor from the list. Errors outside those readers are logged by the outer handler
 * and end the loop.
 */
using System;
using System.Collections.Generic;
using PelveNex.SystemInfos.ROOT.CIMV2;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Statistic.Collector
{
    public sealed class ProcessorInfoCollector
    {
        /// <summary>
        /// Returns an empty list when the collection is null or has no items. If enumeration throws
        /// partway through, the processors already added are still returned.
        /// </summary>
        public static List<ProcessorInfo> GetProcessorsInfo()
        {
            List<ProcessorInfo> processors = new List<ProcessorInfo>();

            try
            {
                PelveNex.SystemInfos.ROOT.CIMV2.Processor.ProcessorCollection procs = PelveNex.SystemInfos.ROOT.CIMV2.Processor.GetInstances();
                if (procs != null && procs.Count > 0)
                {
                    foreach (Processor proc in procs)
                    {
                        ProcessorInfo processorInfo = new ProcessorInfo();

                        processorInfo.name = GetProcessorName(proc);
                        processorInfo.frequency = GetProcessorFrequency(proc);
                        processorInfo.nbCores = GetProcessorNumberOfCores(proc);
                        processors.Add(processorInfo);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector stack trace : {0}", e.StackTrace);
            }

            return processors;
        }

        private static string GetProcessorName(Processor processor)
        {
            try
            {
                return processor.Name;
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector stack trace : {0}", e.StackTrace);
                // A failed Name read becomes "Unknown" rather than null.
                return "Unknown";
            }

        }

        private static long GetProcessorFrequency(Processor processor)
        {
            try
            {
                return processor.MaxClockSpeed;
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector stack trace : {0}", e.StackTrace);
                // Falls back to 0, which cannot be told apart from a real zero reading.
                return 0;
            }

        }

        private static uint GetProcessorNumberOfCores(Processor processor)
        {
            try
            {
                return processor.NumberOfCores;
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("ProcessorInfoCollector stack trace : {0}", e.StackTrace);
                // Falls back to 1 rather than 0, so a failed read still reports one core instead
                // of none.
                return 1;
            }

        }
    }
}
