/*
 * Starts a process and blocks the calling thread until it exits, with no timeout, then releases
 * the process handle.
 */
using System;
using System.Diagnostics;
using Solvanex.Export.Common.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Common.ProcessRunner
{
    [ExportModuleType("SynchronousProcessRunner", typeof(IProcessRunner))]
    public class SynchronousProcessRunner : IProcessRunner
    {
        public void Execute(ProcessStartInfo startInfo)
        {
            if (startInfo == null) throw new ArgumentNullException("startInfo");
            Log.LogExtension.Export(PelveNex.Logger.Extension.Log.Helper).Debug("Started SynchronousProcessRunner '{0}' with arguments '{1}'", startInfo.FileName, startInfo.Arguments);
            // Disposing the Process frees its handle only; it does not stop the started program.
            using(var process = Process.Start(startInfo))
            {
                // Process.Start returns null when no new process is started, for example when
                // shell execution hands the request to an already running one; then there is
                // nothing to wait on.
                if (process != null)
                    process.WaitForExit();
            }
        }
    }
}
