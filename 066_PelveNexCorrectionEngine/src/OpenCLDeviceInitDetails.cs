/*
 * Holds read-only details of an OpenCL device's initialization: performance figures, enable and
 * force flags, memory amounts, a linked thread, a device id, and identifying strings. Every field
 * is assigned only in the constructor, so each property returns that starting value. The error
 * state and its enum are private. Dispose follows the standard pattern, but Dispose(bool) does no
 * work, so disposing only suppresses finalization.
 */
using System;

namespace PelveNex.CorrectionEngine
{
    public class OpenCLDeviceInitDetails : IDisposable
    {
        /// <summary>
        /// NoError is the first member, value zero, and is the constructor's starting state.
        /// </summary>
        private enum OpenCLDeviceInitError
        {
            NoError,
            BlackListed,
            GeneralError
        }

        private double m_performance;
        private double m_performanceCPU;
        private OpenCLDeviceInitError m_error;
        private bool m_isEnabled;
        private bool m_isForced;
        /// <summary>
        /// The memory amounts are unsigned 32-bit values, so they cannot be negative and top out at
        /// uint.MaxValue.
        /// </summary>
        private uint m_totalMemory;
        private uint m_reservedMemory;
        private uint m_usedMemory;
        /// <summary>
        /// This field is signed and starts at -1, unlike the other numeric fields, which start at
        /// zero.
        /// </summary>
        private int m_linkedThread;
        private int m_openCLID;
        private string m_platformVersion;
        private string m_deviceName;
        private string m_deviceVendor;
        private string m_deviceDriver;

        public double Performance
        {     
            get
            {
                return this.m_performance;
            }
        }

        public double PerformanceCPU
        {           
            get
            {
                return this.m_performanceCPU;
            }
        }

        private OpenCLDeviceInitError Error
        {            
            get
            {
                return this.m_error;
            }
        }

        public bool IsEnabled
        {            
            get
            {
                return this.m_isEnabled;
            }
        }

        public bool IsForced
        {          
            get
            {
                return this.m_isForced;
            }
        }

        public uint TotalMemory
        {
            get
            {
                return this.m_totalMemory;
            }
        }

        public uint ReservedMemory
        {         
            get
            {
                return this.m_reservedMemory;
            }
        }

        public uint UsedMemory
        {
            get
            {
                return this.m_usedMemory;
            }
        }

        public int LinkedThread
        {         
            get
            {
                return this.m_linkedThread;
            }
        }

        public int OpenCLID
        {          
            get
            {
                return this.m_openCLID;
            }
        }

        public string PlatformVersion
        {          
            get
            {
                return this.m_platformVersion;
            }
        }

        public string DeviceName
        {         
            get
            {
                return this.m_deviceName;
            }
        }

        public string DeviceVendor
        {           
            get
            {
                return this.m_deviceVendor;
            }
        }

        public string DeviceDriver
        {          
            get
            {
                return this.m_deviceDriver;
            }
        }

        public OpenCLDeviceInitDetails()
        {
            this.m_performance      = 0.0;
            this.m_performanceCPU   = 0.0;
            this.m_error            = OpenCLDeviceInitError.NoError;
            this.m_isEnabled        = false;
            this.m_isForced         = false;
            this.m_totalMemory      = 0;
            this.m_reservedMemory   = 0;
            this.m_usedMemory       = 0;
            this.m_linkedThread     = -1;
            this.m_openCLID         = 0;

            // All four strings start empty rather than null, so they can be read without null
            // checks.
            string defaultValue = "";          
            this.m_platformVersion  = defaultValue;
            this.m_deviceName       = defaultValue;
            this.m_deviceVendor     = defaultValue;
            this.m_deviceDriver     = defaultValue;
        }

        ~OpenCLDeviceInitDetails()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// The base implementation has nothing to release. A derived class overrides it, and the
        /// disposing flag tells it whether the call came from Dispose or the finalizer.
        /// </summary>
        protected virtual void Dispose(Boolean d)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
