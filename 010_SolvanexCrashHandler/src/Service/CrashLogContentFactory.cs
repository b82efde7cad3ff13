/*
 * Adds log files to each crash report: every call returns a new grabber for the two fixed log file
 * names, using the logger manager, whatever crash info is passed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Solvanex.CrashHandler.Interfaces;
using Solvanex.CrashHandler.Report;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace Solvanex.CrashHandler.Service
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CrashLogContentFactory : ICrashReportContentFactory
    {
        /// <summary>
        /// Static and shared, so changing this list changes the logs collected by every later
        /// report.
        /// </summary>
        internal static IEnumerable<String> LogFilesList = new List<String>
        {
            "LandeZaOpticsPro.txt",
            "dopcor.txt"
        };

        public IZippable CreateReport(ICrashInfo info)
        {
            OpticsProLogExtension.CrashHandler(Log.Helper).Debug("Generating CrashLogs report");
            return new LogFileGrabber(LogFilesList, LoggerManager.Instance);
        }
    }
}
