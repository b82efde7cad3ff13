/*
 * Exposes GPU and OpenCL acceleration preferences held in the application Settings, with a change
 * event for each of the two writable flags. A write goes straight to Settings and raises the
 * matching event. Nothing is persisted until the inherited Save is called. The GPU flag is gated
 * by an availability value fixed at construction.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.Preferences
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class AccelerationSettings : SettingsBasedSettings, IAccelerationSettings
    {
        private readonly bool isGpuAvailable;

        /// <summary>
        /// The parameterless path uses the default Settings and treats a 64-bit process as
        /// GPU-capable. The internal constructor lets callers supply both.
        /// </summary>
        public AccelerationSettings() : this(Settings.Default, Environment.Is64BitProcess)
        {   

        }

        internal AccelerationSettings(Settings settings, bool gpuAvailable) 
            : base(settings)
        {
            this.isGpuAvailable = gpuAvailable;
        }

        public event Action<IAccelerationSettings> GpuAccelerationChanged;

        public event Action<IAccelerationSettings> OpenCLAccelerationChanged;

        public bool PrefsGPUAcceleration
        {
            set
            {
                Settings.PrefsGPUAcceleration = value;
                // Raised on every set, even when the value is unchanged, synchronously on the
                // setting thread.
                RaiseGpuAccelerationChanged();
            }

            get
            {
                // The stored value is ANDed with availability. For example, a stored true in a
                // 32-bit process built by the default constructor reads back false.
                return Settings.PrefsGPUAcceleration && GPUAccelerationAvailable;
            }
        }

        public bool PrefsOpenCLAcceleration
        {
            set
            {
                Settings.PrefsOpenCLAcceleration = value;
                RaiseOpenClAccelerationChanged();
            }

            get
            {
                return Settings.PrefsOpenCLAcceleration;
            }
        }

        public bool PrefsForceOpenCLAcceleration
        {
            get { return Settings.PrefsForceOpenCLAcceleration; }
        }

        public bool GPUAccelerationAvailable
        {
            get { return isGpuAvailable; }
        }

        private void RaiseGpuAccelerationChanged()
        {
            GpuAccelerationChanged?.Invoke(this);
        }

        private void RaiseOpenClAccelerationChanged()
        {
            OpenCLAccelerationChanged?.Invoke(this);
        }
    }
}
