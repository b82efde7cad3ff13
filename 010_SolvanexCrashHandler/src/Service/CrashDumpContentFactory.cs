/*
 * Produces the dump part of a report. Each CreateReport builds a DumpMaker for the crashed
 * process, saves it and returns it.
 */
namespace Solvanex.CrashHandler.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;

    using Solvanex.CrashHandler.Interfaces;
    using Solvanex.CrashHandler.Report;

    using PelveNex.Logger.Extension;

    /// <summary>
    /// Define CrashDump report
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CrashDumpContentFactory : ICrashReportContentFactory
    {
        private readonly string temporaryPath;

        public CrashDumpContentFactory()
        {
            // A fixed name in the temp folder, so every report made by this instance writes to the
            // same path.
            this.temporaryPath = Path.Combine(Path.GetTempPath(), "minidump.dmp");
        }

        public IZippable CreateReport(ICrashInfo info)
        {
            // Checked here because info.CrashProcess is read below.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            Log.Helper.CrashHandler().Debug("Generating CrashDump report");

            DumpMaker report = new DumpMaker(info.CrashProcess, this.temporaryPath);
            report.Save();

            return report;
        }
    }
}
