/*
 * Declares the engine-setup contracts. IEngineInitializer initialises and deinitialises the
 * engine, registers corrections and raises events before the thread pool starts, on a failed
 * allocation and while deinitialising. ICorrectionEngineSettings reports the algorithm and tile
 * pool sizes, their usage statistics and the GPU and OpenCL switches. IMemoryUsageStats carries
 * current, peak and total counts.
 */
using PelveNex.CorrectionEngine.Memory;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PelveNex.CorrectionEngine.Interfaces {
    public interface ICorrectionEngineSettings {
        /// <summary>
        /// Each pool has three sizes: a default, the size requested and the size actually in use,
        /// which may differ from the request.
        /// </summary>
        uint AlgoPoolDefaultSize { get; }
        uint AlgoPoolActualSize { get; }
        uint AlgoPoolRequestedSize { get; }
        IMemoryUsageStats AlgoPoolUsage { get; }
        uint TilePoolDefaultSize { get; }
        uint TilePoolActualSize { get; }
        uint TilePoolRequestedSize { get; }
        IMemoryUsageStats TilePoolUsage { get; }
        bool GpuAvailable { [return: MarshalAs(UnmanagedType.U1)] get; }
        /// <summary>
        /// The enable flags are settable, but the matching Available flags are read-only.
        /// </summary>
        bool GpuEnabled { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
        bool OpenClAvailable { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool OpenClEnabled { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
        IEnumerable<OpenCLDeviceInitDetails> GetOpenCLDeviceInitInfos();
        bool IsLargeVirtualSizeProcess { [return: MarshalAs(UnmanagedType.U1)] get; }
    }

    public interface IEngineInitializer
    {
        void Initialize(CorrectionEngineSettings engineSettings);
        void Initialize();
        void Deinitialize();
        ICorrectionEngineSettings EngineSettings { get; }
        bool IsInitialized { [return: MarshalAs(UnmanagedType.U1)] get; }
        bool IsLargeVirtualSizeProcess { [return: MarshalAs(UnmanagedType.U1)] get; }
        event Action Deinitializing;

        [return: MarshalAs(UnmanagedType.U1)]
        bool RegisterCorrections();
        event ThreadPoolStartingHandler ThreadPoolStarting;
        event MemoryAllocationFailureHandler MemoryAllocationFailed;
    }

    public interface IMemoryUsageStats
    {
        uint Current { get; }
        uint Peak { get; }
        uint Total { get; }
    }

    public delegate void MemoryAllocationFailureHandler(MemoryAllocationFailureEventArgs e);

    /// <summary>
    /// A handler receives the default thread count and returns the count to use. With several
    /// subscribers, a multicast invocation yields only the last handler's return value.
    /// </summary>
    public delegate uint ThreadPoolStartingHandler(uint defaultNbThreads);
}
