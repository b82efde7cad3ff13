/*
 * Wraps a reference-counted native calibration module context for managed callers. The constructor
 * takes its own reference on the pointer, and each forwarding method passes the stored pointer to
 * the static native helper of the same name. Dispose or the finalizer then gives that reference
 * back once.
 */
namespace PelveNex.CorrectionEngine.Calibration
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using LandeZa.AppKit.Calibration;
    using PelveNex.Interfaces;

    internal partial class ProfileContext : IProfileContext
    {
        unsafe private void OnFinalize()
        {
            // native CalibrationModuleContext
            CalibrationModuleContext* cModuleContext = profileContext;
            if (cModuleContext != null)
            {
                cModuleContext->Release();
            }
        }

        /// <summary>
        /// The pointer must be non-null, because it is dereferenced straight away. AddReference
        /// makes this wrapper a co-owner, and that reference is balanced by the single Release in
        /// OnDispose or OnFinalize.
        /// </summary>
        internal unsafe ProfileContext(CalibrationModuleContext* profileContext)
        {
            this.profileContext = profileContext;
            this.profileContext->AddReference();
        }

        private unsafe void OnDispose()
        {
            // native CalibrationModuleContext
            CalibrationModuleContext* cModuleContext = profileContext;
            if (cModuleContext != null)
            {
                cModuleContext->Release();
                // Clearing the field makes a second Dispose skip Release, so the reference taken
                // in the constructor is dropped only once.
                profileContext = null;
            }
        }

        public virtual unsafe nint GetModuleData(ProfileCorrection correction)
        {
            return (IntPtr)GetModuleData(this.profileContext, correction);
        }

        public virtual unsafe nint GetExtraData()
        {
            return (IntPtr)GetExtraData(this.profileContext);
        }

        public virtual unsafe void Update()
        {
            Update(this.profileContext);
        }

        public virtual unsafe nint GetProfile()
        {
            return (System.IntPtr)GetProfile(this.profileContext);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                OnDispose();
            }
            else
            {
                OnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private unsafe CalibrationModuleContext* profileContext;
    }
}
