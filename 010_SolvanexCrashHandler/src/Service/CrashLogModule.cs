/*
 * Report module that passes a fixed list of log file names, with the logger manager instance, to a
 * new LogFileGrabber.
 */
namespace Solvanex.CrashHandler.Service
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Solvanex.CrashHandler.Interfaces;
    using Solvanex.CrashHandler.Report;
    using PelveNex.Extensibility;
    using PelveNex.Logger;
    using PostSharp.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    [HasInheritedAttribute]
    public class CrashLogModule : ICrashReportSource
    {       
        /// <summary>
        /// Plain names without directories; how they are located is left to LogFileGrabber.
        /// </summary>
        internal static IEnumerable<string> LogFilesList = new List<string>() { "LandeZaOpticsPro.txt", "dopcor.txt" };

        public IZippable Process(CrashInfo info)
        {
            return new LogFileGrabber(LogFilesList, LoggerManager.Instance);
        }
    }
}
