/*
 * Starts a process with the caller's start info exactly as given and returns as soon as it is
 * launched.
 */
using System;
using System.Diagnostics;
using Solvanex.Export.Common.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Common.ProcessRunner
{
    [ExportModuleType("ProcessRunner", typeof(IProcessRunner))]
    public class ProcessRunner: IProcessRunner
    {
        public void Execute(ProcessStartInfo startInfo)
        {
            if (startInfo == null) throw new ArgumentNullException("startInfo");
            Log.LogExtension.Export(PelveNex.Logger.Extension.Log.Helper).Debug("Started ProcessRunner '{0}' with arguments '{1}'", startInfo.FileName, startInfo.Arguments);
            // The returned Process is discarded, so exit code and output are never observed here.
            Process.Start(startInfo);
        }
    }
}
