/*
 * Saved preferences for GPU and OpenCL acceleration, each with a change event that passes the
 * settings object. Save and Reload come from ISettings, and the forced-OpenCL and GPU-availability
 * flags are read-only.
 */
namespace LandeZa.OpticsPro.Interfaces.Preferences {
    using System;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IAccelerationSettings: ISettings, ISharedModule {
        event Action<IAccelerationSettings> GpuAccelerationChanged;
        event Action<IAccelerationSettings> OpenCLAccelerationChanged;
        bool PrefsGPUAcceleration { get; set; }
        bool PrefsOpenCLAcceleration { get; set; }
        bool PrefsForceOpenCLAcceleration { get; }
        bool GPUAccelerationAvailable { get; }
    }
}
