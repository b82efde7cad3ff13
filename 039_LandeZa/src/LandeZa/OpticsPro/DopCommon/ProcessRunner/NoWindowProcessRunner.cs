/*
 * Starts a process without the shell and with no window, then returns as soon as it has started,
 * without waiting for it to exit. It is exported as a shared IProcessRunner module under the
 * NoWindowProcessRunner name.
 */
namespace LandeZa.OpticsPro.DopCommon.ProcessRunner {
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Logger.Extension;
    using Interfaces;

	[ExportModuleType("NoWindowProcessRunner", typeof(IProcessRunner))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class NoWindowProcessRunner : IProcessRunner {

		public void Execute(ProcessStartInfo startInfo) {
		    if (startInfo == null) {
		        throw new ArgumentNullException("startInfo");
		    }
		    // These flags are written onto the caller's own ProcessStartInfo, so it still carries
		    // them after the call.
		    startInfo.UseShellExecute = false;
		    startInfo.CreateNoWindow = true;
		    Log.Helper.DopCommon().Debug("Started NoWindowProcessRunner '{0}' with arguments '{1}'", startInfo.FileName, startInfo.Arguments);
			Process.Start(startInfo);
		}
	}
}
