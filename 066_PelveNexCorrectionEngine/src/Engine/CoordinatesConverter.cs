#pragma warning disable CS1591

using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Services;
using PelveNex.Logger;
using LandeZa;
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace PelveNex.CorrectionEngine.Engine
{
    /// <summary>
    /// Class to convert image coordinates
    /// </summary>
    public sealed unsafe class CoordinatesConverter : ICoordinatesConverter, IDisposable
    {
        /// <summary>
        /// Static, so every instance shares these values rather than holding its own.
        /// </summary>
        static string s_inputImageIdentifier;
        static string s_outputImageIdentifier;
        ICoordConverter* m_coordinateConverter;
        
        bool m_Disposed;

        /// <summary>
        /// Free native resource
        /// </summary>
        void dispose_()
        {
            if (m_Disposed)
            {
                // Calling Dispose a second time returns here rather than freeing the native
                // converter twice.
                return;
            }

            Services.DisposeSafe((LandeZa.Object*)m_coordinateConverter);
            // Clearing the pointer leaves nothing for a later cleanup path to free again.
            m_coordinateConverter = null;

            m_Disposed = true;
        }

        public static string InputImageIdentifier => s_inputImageIdentifier;

        public static string OutputImageIdentifier => s_outputImageIdentifier;

        /// <summary>
        /// Free native resource in finalizer
        /// </summary>
        void finalize_()
        {
            // Try to clean the object anyway
            Services.DisposeSafe((LandeZa.Object*)m_coordinateConverter);
            m_coordinateConverter = null;
        }

        /// <summary>
        /// Method called by GC
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                dispose_();
            }
            else
            {
                // The finalizer path skips the m_Disposed check, so it never throws for an
                // already-disposed object.
                finalize_();
            }
        }

        public void Dispose()
        { 
            // Dispose(True) is called by user directly, not by the GC, so disposing is set to True;
            // Take yourself off the Finalization queue to prevent finalization code for this object from executing a second time.
            Dispose(true);
            // This runs only after Dispose(true) returns, so if freeing throws, the finalizer
            // still gets a chance to clean up.
            System.GC.SuppressFinalize(this);
        }
        ~CoordinatesConverter() => Dispose(false);
    }
}
