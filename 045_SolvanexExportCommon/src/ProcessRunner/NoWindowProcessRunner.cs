/*
 * Starts a process with no console window and returns at once, without waiting for it to exit or
 * keeping the returned handle; the caller's start info is changed in place.
 */
using System;
using System.Diagnostics;
using Solvanex.Export.Common.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Common.ProcessRunner
{
    [ExportModuleType("NoWindowProcessRunner", typeof(IProcessRunner))]
    public class NoWindowProcessRunner : IProcessRunner
    {
        public void Execute(ProcessStartInfo startInfo)
        {
            if (startInfo == null) throw new ArgumentNullException("startInfo");
            // CreateNoWindow only takes effect when shell execution is off, so both settings
            // overwrite whatever the caller chose.
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            Log.LogExtension.Export(PelveNex.Logger.Extension.Log.Helper).Debug("Started NoWindowProcessRunner '{0}' with arguments '{1}'", startInfo.FileName, startInfo.Arguments);
            Process.Start(startInfo);
        }
    }
}
