using System;
using System.Diagnostics;

namespace LandeZa.OpticsPro.DopCommon
{
    using PelveNex.Logger.Extension;

    /// <summary>
    /// Helper class to start process
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>Starts a process with the given file name and arguments</summary>
        /// <param name="filename">The path and file name of the application.</param>
        /// <param name="arguments">Optional arguments passed to the application.</param>
        /// <returns><see langword="true"/> if the process is successfully started; 
        /// otherwise, <see langword="false"/>.</returns>
        public static bool TryStart(string filename, string arguments = null)
        {
            try
            {
                // A null argument string starts the program with no arguments.
                Process.Start(filename, arguments);
                return true;
            }
            catch (Exception ex)
            {
                // Any start failure, such as a missing file, is logged and reported as false
                // rather than thrown.
                Log.Helper.IO().Warn(ex, "Unable to start process");
                return false;
            }
        }
    }
}
