/*
 * Report module that writes a minidump of the crashed process and hands its maker to the archive.
 */
namespace Solvanex.CrashHandler.Service
{
    using System.ComponentModel.Composition;
    using System.IO;
    using Solvanex.CrashHandler.Interfaces;
    using Solvanex.CrashHandler.Report;
    using PelveNex.Extensibility;
    using PostSharp.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    [HasInheritedAttribute]
    public class CrashDumpModule : ICrashReportSource
    {
        private readonly string temporaryPath;

        public CrashDumpModule()
        {
            // Fixed name in the temp folder, so every instance and call targets the same path.
            this.temporaryPath = Path.Combine(Path.GetTempPath(), "minidump.dmp");
        }

        public IZippable Process(CrashInfo info)
        {
            var dumper = new DumpMaker(info.CrashProcess, this.temporaryPath);
            dumper.Save();
            return dumper;
        }
    }
}
