namespace LandeZa.OpticsPro.DopCommon.ProcessRunner {
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Logger.Extension;

	[ExportModuleType("SynchronousProcessRunner", typeof(IProcessRunner))]
	[PartCreationPolicy(CreationPolicy.Shared)]
    public class SynchronousProcessRunner : IProcessRunner {

		/// <summary>
		/// Blocks the calling thread until the started program exits.
		/// </summary>
		public void Execute(ProcessStartInfo startInfo) {
		    if (startInfo == null) {
		        throw new ArgumentNullException("startInfo");
		    }
            Log.Helper.DopCommon().Debug("Started SynchronousProcessRunner '{0}' with arguments '{1}'", startInfo.FileName, startInfo.Arguments);
			// Process.Start can return null when the shell reuses an already running process,
			// in which case there is nothing to wait for.
			using (var process = Process.Start(startInfo)) {
                if (process != null) {
                    process.WaitForExit();
                }
			}
		}
	}
}
