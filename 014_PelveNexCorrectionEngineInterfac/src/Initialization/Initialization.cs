/*
 * Contracts for starting up and inspecting the native engine. IEngineInitializer exposes its
 * state, versions, deinitialization and events, and hands out ICorrectionEngineSettings. The
 * settings report thread count, algo and tile pool sizes and usage, GPU and OpenCL availability
 * and switches, OpenCL details per device, blacklisted camera bodies and resource packs.
 * MemoryAllocationFailed passes a MemoryAllocationFailureEventArgs whose MemoryFreed flag is its
 * only writable value, so a handler can report back that it released memory.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Initialization 
{
    using System;
    using System.Collections.Generic;
    using PelveNex.CorrectionEngine.Interfaces.Resources;

    /// <summary>
    /// The handler receives the args object itself, with no sender. A handler's change to
    /// MemoryFreed is therefore visible to the code that raised the event once the call returns.
    /// </summary>
    public delegate void MemoryAllocationFailureHandler(MemoryAllocationFailureEventArgs e);
        
    public interface IMemoryUsageStats
    {
        uint Current { get; }
        uint Peak { get; }
        uint Total { get; }
    }

    public interface IOpenCLDeviceInitDetails
    {
        double Performance { get; }
        double PerformanceCpu { get; }
        OpenCLDeviceInitError Status { get; }
        bool IsEnabled { get; }
        bool IsForced { get; }
        uint TotalMemory { get; }
        uint ReservedMemory { get; }
        uint UsedMemory { get; }
        int LinkedThread { get; }
        int OpenCLId { get; }
        string PlatformVersion { get; }
        string DeviceName { get; }
        string DeviceVendor { get; }
        string DeviceDriver { get; }
    }

    public interface ICameraBodyBlacklistItem
    {
        int CamerabodyId { get; }
        bool Raw { get; }
        bool RGB { get; }
    }

    public interface ICorrectionEngineSettings
    {
        uint ThreadCount { get; }

        // Algo memory pool stats
        uint AlgoPoolDefaultSize { get; }
        /// <summary>
        /// Each pool reports its default, actual and requested sizes as separate values. Usage
        /// comes through IMemoryUsageStats as Current, Peak and Total.
        /// </summary>
        uint AlgoPoolActualSize { get; }
        uint AlgoPoolRequestedSize { get; }
        IMemoryUsageStats AlgoPoolUsage { get; }

        bool GpuAvailable { get; }
        /// <summary>
        /// GpuEnabled can be set while GpuAvailable is read-only; OpenClEnabled and OpenClAvailable
        /// follow the same split.
        /// </summary>
        bool GpuEnabled { get; set; }

        bool IsLargeVirtualSizeProcess { get; }

        bool OpenClAvailable { get; }
        bool OpenClEnabled { get; set; }
        string OpenClExeFilePath { get; }
        string OpenClCacheFilePath { get; }
        bool OpenClRecommended { get; }

        // Tile memory pool stats
        uint TilePoolDefaultSize { get;  }
        uint TilePoolActualSize { get; }
        uint TilePoolRequestedSize { get; }

        bool VolatileEnabled { get; set; }
        bool TileManagerEnabled { get; set; }

        IEnumerable<ICameraBodyBlacklistItem> BlacklistedBodies { get; }

        IMemoryUsageStats TilePoolUsage { get; }

        /// <summary>
        /// Each item identifies a body by integer id, with separate Raw and RGB flags.
        /// </summary>
        void AddCameraBodyToBlacklist(ICameraBodyBlacklistItem body);

        IEnumerable<IOpenCLDeviceInitDetails> GetOpenCLDeviceInitInfos();

        ITexturePack GetTexturePack();
        IEdgeTexturePack GetEdgeTexturePack();
        IFramePack GetFramePack();
    }

    public interface IEngineInitializer
    {
        void Deinitialize();
        ICorrectionEngineSettings EngineSettings { get; }

        bool IsInitialized { get; }
        bool IsLargeVirtualSizeProcess { get; }

        /// <summary>
        /// Deinitializing is a plain Action with no arguments, separate from the allocation-failure
        /// event.
        /// </summary>
        event Action Deinitializing;
        event MemoryAllocationFailureHandler MemoryAllocationFailed;

        /// <summary>
        /// Return the native engine release (for example ver7.1.0.43 will be returned as 7.1.0.43).
        /// </summary>
        Version FrameworkVersion { get; }

        /// <summary>
        /// Return the fossil hash of the native engine that was built to create this release.
        /// </summary>
        String FrameworkCommit { get; }
    }
}
