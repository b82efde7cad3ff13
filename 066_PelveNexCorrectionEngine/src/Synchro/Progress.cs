/*
 * Wraps a native progress object pointer and exposes cancellation and progress readings by calling
 * native functions on it. AgentRunner passes ProgressPtr to the native thread graph and listens to
 * ProgressChanged and StepChanged. Dispose removes every event subscriber on the explicit path and
 * then deletes the native object once, nulling the pointer so later calls return early.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;


namespace PelveNex.CorrectionEngine.Synchro
{
    internal class Progress : IDisposable
    {
        private unsafe ProgressNative* m_progress;
        private bool m_disposed;
        private GCHandle m_progressChangedHandle;
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate void ProgressChangedCbHandler(ProgressNative.ProgressChangedCallBackType type, ProgressNative.StepNative* step, double delta);
        public delegate void ProgressChangedHandler(double current, double maximum);
        public event ProgressChangedHandler ProgressChanged;
        public delegate void StepChangedHandler(string step);
        public event StepChangedHandler StepChanged;

        public unsafe void Cancel()
        {
            // Cancel marks the native object as cancelled, and TestCancel reports that mark.
            Module.ProgressNative_cancel(m_progress);
        }

        public unsafe bool TestCancel()
        {
            return Module.ProgressNative_testCancel(m_progress);
        }

        public unsafe double CurrentProgressPercent
        {
            get
            {
                // This is the native percentage reading. CurrentProgress and MaximumProgress give
                // the raw value and its upper bound.
                return Module.ProgressNative_getCurrentProgressPourcent(m_progress);
            }
        }

        public unsafe double CurrentProgress
        {
            get
            {
                return Module.ProgressNative_getCurrentProgress(m_progress);
            }
        }

        public unsafe double MaximumProgress
        {
            get
            {
                return Module.ProgressNative_getMaximumProgress(m_progress);
            }
        }

        /// <summary>
        /// Hands out the raw pointer without ownership. It becomes null once Dispose has deleted
        /// the native object.
        /// </summary>
        public unsafe ProgressNative* ProgressPtr
        {
            get
            {
                return m_progress;
            }
        }

        ~Progress()
        {
            Dispose(false);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool d)
        {
            // Subscribers are cleared only on explicit disposal, by walking each invocation list
            // and removing every handler.
            if (d)
            {
                if (ProgressChanged != null)
                    foreach (ProgressChangedHandler handler in ProgressChanged.GetInvocationList())
                        ProgressChanged -= handler;

                if (StepChanged != null)
                    foreach (StepChangedHandler handler in StepChanged.GetInvocationList())
                        StepChanged -= handler;
            }

            // A null pointer or an earlier disposal ends the call here, so the native object is
            // deleted at most once.
            if (m_progress == null || m_disposed)
                return;

            if (m_progress != null)
            {
                Module.delete_(m_progress);
                m_progress = null;
            }

            m_disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
