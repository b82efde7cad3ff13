/*
 * Starts a process exactly as the given ProcessStartInfo describes and logs its file name and
 * arguments. It returns without waiting, and the Process object is dropped, so callers cannot
 * observe the exit code. It is exported as a shared IProcessRunner module.
 */
namespace LandeZa.OpticsPro.DopCommon.ProcessRunner {
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Logger.Extension;

	[ExportModuleType("ProcessRunner", typeof(IProcessRunner))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ProcessRunner : IProcessRunner	{

		public void Execute(ProcessStartInfo startInfo) {
		    if (startInfo == null) {
		        throw new ArgumentNullException("startInfo");
		    }
            Log.Helper.DopCommon().Debug("Started ProcessRunner '{0}' with arguments '{1}'", startInfo.FileName, startInfo.Arguments );
			Process.Start(startInfo);
		}
	}
}
