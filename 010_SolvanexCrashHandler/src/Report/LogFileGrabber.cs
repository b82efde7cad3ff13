using Solvanex.CrashHandler.Interfaces;
using PelveNex.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Solvanex.CrashHandler.Report
{
    /// <summary>
    /// Grab the given log files found in the logger's log folders.
    /// </summary>
    public class LogFileGrabber : IFileZippable
    {
        /// <summary>
        /// log file names to grab
        /// </summary>
        private readonly IEnumerable<string> logFileNames;

        private readonly ILoggerManager loggerManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFileGrabber"/> class.
        /// </summary>
        /// <param name="fileNames">Log files' name to grab.</param>
        /// <param name="logger">Logger manager.</param>
        public LogFileGrabber(IEnumerable<string> fileNames, ILoggerManager logger)
        {
            // Both arguments are checked at construction so that Files cannot fail later on a null
            // while the crash report is being built.
            if (fileNames == null)
                throw new ArgumentNullException("fileNames");

            if (logger == null)
                throw new ArgumentNullException("logger");

            logFileNames = fileNames;
            loggerManager = logger;
        }

        #region IDisposable
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // not needed
        }
        #endregion IDisposable

        /// <summary>
        /// Gets the files to zip.
        /// </summary>
        /// <value>The dictionnary contains file path and the file tag.</value>
        public Dictionary<string, string> Files
        {
            get
            {
                // Each log path is tried with every configured file name and only files that exist
                // are kept. The tag is always empty. ToDictionary throws on a duplicate key, so
                // two log paths that combine to the same full path, or a repeated file name, make
                // this getter throw.
                return (from path in loggerManager.GetLogPaths()
                        from name in logFileNames.Select(f => Path.Combine(path, f)).Where(f => File.Exists(f))
                        select name).ToDictionary(x => x, x => string.Empty);
            }
        }
    }
}
