/*
 * Starts, waits for and kills processes, and finds the files of the current and parent processes;
 * failures are logged as IO warnings and returned as false or null rather than thrown. Instance
 * lazily builds one helper for callers outside composition, and TryStart hands its work to
 * DopCommon.ProcessHelper.
 */
namespace LandeZa.OpticsPro.DopCommon.Helpers
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Management;
    using System.Reflection;

    using LandeZa.OpticsPro.Interfaces.Helpers;
    using PelveNex.Logger.Extension;

    /// <summary>
    /// The process helper module: starts, waits for and kills processes and tells the files of
    /// the current and parent processes; the Try methods log a failure and return false.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProcessHelper : IProcessHelper
    {
        private static readonly Lazy<ProcessHelper> instance = new Lazy<ProcessHelper>(() => new ProcessHelper());

        public static ProcessHelper Instance
        {
            get { return instance.Value; }
        }

        public string GetParentProcessFilePath()
        {
            try
            {
                // Asks WMI for the parent id of this process, whose id is an integer, so the query
                // text is just that number.
                var query = "SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = " + Process.GetCurrentProcess().Id;
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    // Only the first row is read; with no row the loop ends and null is returned.
                    foreach (ManagementObject process in searcher.Get())
                    {
                        // If the parent has already exited, GetProcessById throws, which is logged
                        // and gives null.
                        return Process.GetProcessById(Convert.ToInt32(process["ParentProcessId"])).MainModule.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Helper.IO().Warn(ex, "Unable to find the parent process");
            }

            return null;
        }

        public string GetCurrentProcessFilePath()
        {
            // The entry assembly is the program itself, also where a runtime host (mono) runs it.
            var entryAssembly = Assembly.GetEntryAssembly();
            // The entry assembly can be null when the process was started by unmanaged code, so
            // the main module's file is used then.
            return entryAssembly != null ? entryAssembly.Location : Process.GetCurrentProcess().MainModule.FileName;
        }

        public bool TryStart(string fileName, string arguments = null)
        {
            return DopCommon.ProcessHelper.TryStart(fileName, arguments);
        }

        public bool TryStartAndWaitCompletion(string fileName, string arguments, int timeout, bool runAsAdministrator)
        {
            int errorCode;
            return this.TryStartAndWaitCompletion(fileName, arguments, timeout, runAsAdministrator, out errorCode);
        }

        public bool TryStartAndWaitCompletion(string fileName, string arguments, int timeout, bool runAsAdministrator, out int errorCode)
        {
            // Stays -1 when the start fails or the wait times out, so callers can tell those cases
            // from a real exit code.
            errorCode = -1;
            try
            {
                // The runas verb only takes effect through shell execution, so UseShellExecute
                // follows the flag.
                var startInfo = new ProcessStartInfo(fileName, arguments) { UseShellExecute = runAsAdministrator };
                if (runAsAdministrator)
                {
                    startInfo.Verb = "runas";
                }

                using (var process = Process.Start(startInfo))
                {
                    // The timeout is in milliseconds, and -1 waits forever; on timeout the process
                    // keeps running.
                    if (!process.WaitForExit(timeout))
                    {
                        return false;
                    }

                    errorCode = process.ExitCode;
                    // Only exit code 0 counts as success; exit code 3, for example, returns false
                    // with errorCode 3.
                    return errorCode == 0;
                }
            }
            catch (Exception ex)
            {
                Log.Helper.IO().Warn(ex, "Unable to start process");
                return false;
            }
        }

        public bool TryKill(Process process)
        {
            try
            {
                // Throws if the process has already exited or access is denied; that is logged and
                // returns false.
                process.Kill();
                return true;
            }
            catch (Exception ex)
            {
                Log.Helper.IO().Warn(ex, "Unable to kill process");
                return false;
            }
        }
    }
}
