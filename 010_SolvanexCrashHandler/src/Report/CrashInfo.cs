/*
 * Holds the data of one crash: the crashed process and the raised exception, fixed at
 * construction, plus the email and comments the user enters for the report.
 */
using System;
using System.Diagnostics;
using Solvanex.CrashHandler.Interfaces;
using Solvanex.CrashHandler.Properties;

namespace Solvanex.CrashHandler.Report
{
    public class CrashInfo : ICrashInfo
    {
        public CrashInfo(Process crashProcess, Exception raisedException)
        {
            CrashProcess = crashProcess;
            RaisedException = raisedException;
        }

        #region ICrashInfo Members

        public Process CrashProcess { get; private set; }

        /// <summary>
        /// Email lives in the application settings and each assignment saves them, so the address
        /// is kept for later crashes; UserComments is held only in memory.
        /// </summary>
        public string Email
        {
            get
            {
                return Settings.Default.Email;
            }
            set
            {
                Settings.Default.Email = value;
                Settings.Default.Save();
            }
        }

        public Exception RaisedException { get; private set; }

        public string UserComments { get; set; }

        #endregion
    }
}
