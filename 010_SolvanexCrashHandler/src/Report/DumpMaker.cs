using Solvanex.CrashHandler.Interfaces;
using PelveNex.Interop;
using PelveNex.Logger.Extension;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Solvanex.CrashHandler.Report
{
    /// <summary>
    /// This class makes minidump files that will be joined to crash reports.
    /// </summary>
    public class DumpMaker : IFileZippable
    {
        /// <summary>
        /// Upper bound on InternalSave calls made by Save; at most ten dump attempts are made.
        /// </summary>
        private const uint MaxNumberOfSaveTry = 10U;

        private string filename;

        /// <summary>
        /// Initializes a new instance of the <see cref="DumpMaker"/> class.
        /// </summary>
        /// <param name="process">Process to log. (must not be <see langword="null"/>)</param>
        /// <param name="miniDumpFileName">Full path for dump file. (must not be <see langword="null"/>)</param>
        /// <exception cref="ArgumentNullException">if process or fileName are <see langword="null"/></exception>
        public DumpMaker(Process process, string miniDumpFileName)
        {
            if (process == null)
                throw new ArgumentNullException("process");

            if (miniDumpFileName == null)
                throw new ArgumentNullException("miniDumpFileName");

            IsSaved = false;
            Process = process;
            DumpLevel = DumpLevelEnum.Normal;
            SetFilename(miniDumpFileName);
        }

        /// <summary>
        /// Gets the process.
        /// </summary>
        /// <value>
        /// The process.
        /// </value>
        public Process Process { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is saved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is saved; otherwise, <c>false</c>.
        /// </value>
        public bool IsSaved { get; private set; }

        /// <summary>
        /// Level of minidump detail.
        /// </summary>
        private DumpLevelEnum DumpLevel { get; set; }

        /// <summary>
        /// Saves the minidump file, retrying a limited number of times.
        /// </summary>
        /// <returns>False if can't save dump file before the try limit.</returns>
        public bool Save()
        {
            // retry until the dump is written or the try limit is reached
            uint i = 0U;

            // The counter is incremented before each attempt, so with a limit of 10 the loop stops
            // after the tenth failed attempt or at the first success.
            do
            {
                i++;
            }
            while (!InternalSave() && i < MaxNumberOfSaveTry);

            // IsSaved is only set to true inside InternalSave, so a false here means every attempt
            // failed.
            return IsSaved;
        }

        /// <summary>
        /// Internals the save.
        /// </summary>
        /// <returns></returns>
        private bool InternalSave()
        {
            try
            {
                // FileMode.Create truncates any dump left by an earlier failed attempt, so each
                // retry starts from an empty file.
                using (var fs = new FileStream(filename, FileMode.Create))
                {
                    var procHandle = Process.Handle;
                    var procPid = (uint)Process.Id;
                    var fsHandle = fs.SafeFileHandle;
                    // Exception pointers exist only for the current thread. They are attached only
                    // when the dump targets this same process; for another process the dump is
                    // written without them.
                    var fromCrash = Process.GetCurrentProcess().Id == Process.Id;

                    var exceptionInfoPointer = new DbgHelp.MiniDumpExceptionInformation();

                    if (fromCrash)
                    {
                        // The thread id and the exception pointers must describe the same thread.
                        // ClientPointers is false because the pointers live in this process, not
                        // in the dumped one.
                        exceptionInfoPointer.ThreadId = Kernel32.GetCurrentThreadId();
                        exceptionInfoPointer.ClientPointers = false;
                        exceptionInfoPointer.ExceptionPointers = Marshal.GetExceptionPointers();
                    }

                    bool ok = false;
                    // GetExceptionPointers returns zero outside of an exception filter or handler.
                    // In that case the exception-information overload is skipped and null is
                    // passed instead.
                    if (exceptionInfoPointer.ExceptionPointers == IntPtr.Zero)
                    {
                        ok = DbgHelp.MiniDumpWriteDump(procHandle, procPid, fsHandle, DumpLevel, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                    }
                    else
                    {
                        ok = DbgHelp.MiniDumpWriteDump(procHandle, procPid, fsHandle, DumpLevel, ref exceptionInfoPointer, IntPtr.Zero, IntPtr.Zero);
                    }

                    if (ok)
                    {
                        IsSaved = true;
                        return true;
                    }

                    Log.Helper.CrashHandler().Error("Could not write minidump file to disk: {0}", filename);
                }
            }
            catch (Exception ex)
            {
                // Any exception is swallowed and counted as a failed attempt, so Save keeps
                // retrying rather than throwing out of the crash path.
                Log.Helper.CrashHandler().Error("Could not write write minidump file to disk\n{0}", ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Sets the filename.
        /// </summary>
        /// <param name="name">The name.</param>
        private void SetFilename(string name)
        {
            // The suffix is appended directly with no separator, so a folder path needs its
            // trailing separator. For example, "C:\\dumps\\" becomes "C:\\dumps\\minidump.dmp".
            if (!name.EndsWith("minidump.dmp"))
            {
                filename = name + "minidump.dmp";
                return;
            }

            filename = name;
        }

        #region IDisposable
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose deletes the dump file, so Files must be zipped before disposal. IsSaved is
            // reset so that it matches the missing file.
            if (File.Exists(this.filename))
            {
                IsSaved = false;
                File.Delete(filename);
            }
        }
        #endregion IDisposable

        #region IFileZippable
        /// <summary>
        /// Gets the files to zip.
        /// The dictionnary contains file path and the file tag.
        /// </summary>
        public Dictionary<string, string> Files
        {
            get
            {
                // The entry is returned even when no dump was saved, so the path may not exist.
                return new Dictionary<string, string>()
                           {
                               { filename, "minidump.dmp" }
                           };
            }
        }
        #endregion IFileZippable
    }
}
