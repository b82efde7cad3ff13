using System;
using System.Collections.Generic;
using System.Linq;
using PelveNex.CorrectionEngine.Interfaces.Initialization;
using PelveNex.CorrectionEngine.Interfaces.Resources;

namespace PelveNex.CorrectionEngine.Initialization
{
    /// <summary>
    /// What the engine is started with (thread count, pool sizes in MB, the paths of its grain,
    /// prediction and resource pack files) and, once EngineInitializer has started it, the engine's
    /// runtime settings. A zero thread count or pool size asks for the engine's default.
    /// </summary>
    public class CorrectionEngineSettings : ICorrectionEngineSettings
    {
        /// <summary>
        /// Default pool sizes, in MB.
        /// </summary>
        internal const uint DefaultTilePoolSize = 1024;
        internal const uint DefaultAlgoPoolSize = 512;

        private readonly List<ICameraBodyBlacklistItem> blacklistedBodies = new List<ICameraBodyBlacklistItem>();
        private readonly uint requestedThreadCount;
        private bool gpuEnabled;
        private bool openClEnabled;
        private ITexturePack texturePack;
        private IEdgeTexturePack edgeTexturePack;
        private IFramePack framePack;

        public CorrectionEngineSettings(uint threadCount, uint tilePoolSize, uint algoPoolSize, string grainFilePath, string predictionFilePath,
            string texturePackPath, string edgeTexturePackPath, string framePackPath)
        {
            requestedThreadCount = threadCount;
            TilePoolRequestedSize = tilePoolSize;
            AlgoPoolRequestedSize = algoPoolSize;
            GrainFilePath = grainFilePath;
            PredictionFilePath = predictionFilePath;
            TexturePackPath = texturePackPath;
            EdgeTexturePackPath = edgeTexturePackPath;
            FramePackPath = framePackPath;
        }

        internal string GrainFilePath { get; private set; }

        internal string PredictionFilePath { get; private set; }

        internal string TexturePackPath { get; private set; }

        internal string EdgeTexturePackPath { get; private set; }

        internal string FramePackPath { get; private set; }

        /// <summary>
        /// The requested count, or one thread per processor when none was requested.
        /// </summary>
        public uint ThreadCount
        {
            get { return requestedThreadCount != 0 ? requestedThreadCount : (uint)Environment.ProcessorCount; }
        }

        public uint AlgoPoolDefaultSize
        {
            get { return DefaultAlgoPoolSize; }
        }

        public uint AlgoPoolActualSize { get; private set; }

        public uint AlgoPoolRequestedSize { get; private set; }

        public IMemoryUsageStats AlgoPoolUsage
        {
            get { return new MemoryUsageStats(AlgoPoolActualSize); }
        }

        public uint TilePoolDefaultSize
        {
            get { return DefaultTilePoolSize; }
        }

        public uint TilePoolActualSize { get; private set; }

        public uint TilePoolRequestedSize { get; private set; }

        public IMemoryUsageStats TilePoolUsage
        {
            get { return new MemoryUsageStats(TilePoolActualSize); }
        }

        public bool GpuAvailable
        {
            get { return LandeZa.Engine.GpuAvailable; }
        }

        /// <summary>
        /// Enabling takes effect only where a GPU is available.
        /// </summary>
        public bool GpuEnabled
        {
            get { return gpuEnabled; }
            set { gpuEnabled = value && GpuAvailable; }
        }

        public bool IsLargeVirtualSizeProcess
        {
            get { return Environment.Is64BitProcess; }
        }

        public bool OpenClAvailable
        {
            get { return LandeZa.Engine.OpenClAvailable; }
        }

        /// <summary>
        /// Enabling takes effect only where an OpenCL device is available.
        /// </summary>
        public bool OpenClEnabled
        {
            get { return openClEnabled; }
            set { openClEnabled = value && OpenClAvailable; }
        }

        public string OpenClExeFilePath { get; set; }

        public string OpenClCacheFilePath { get; set; }

        /// <summary>
        /// Recommended when an OpenCL device measured faster than the processor.
        /// </summary>
        public bool OpenClRecommended
        {
            get { return OpenClAvailable && GetOpenCLDeviceInitInfos().Any(d => d.Performance > d.PerformanceCpu); }
        }

        public bool VolatileEnabled { get; set; }

        public bool TileManagerEnabled { get; set; }

        public IEnumerable<ICameraBodyBlacklistItem> BlacklistedBodies
        {
            get { return blacklistedBodies.ToArray(); }
        }

        public void AddCameraBodyToBlacklist(ICameraBodyBlacklistItem body)
        {
            if (body == null)
            {
                throw new ArgumentNullException("body");
            }

            blacklistedBodies.Add(body);
        }

        /// <summary>
        /// The OpenCL devices the engine found: the stand-in engine has none.
        /// </summary>
        public IEnumerable<IOpenCLDeviceInitDetails> GetOpenCLDeviceInitInfos()
        {
            return Enumerable.Empty<IOpenCLDeviceInitDetails>();
        }

        /// <summary>
        /// The resource packs the engine read at start; null before EngineInitializer started it.
        /// </summary>
        public ITexturePack GetTexturePack()
        {
            return texturePack;
        }

        public IEdgeTexturePack GetEdgeTexturePack()
        {
            return edgeTexturePack;
        }

        public IFramePack GetFramePack()
        {
            return framePack;
        }

        /// <summary>
        /// Grants the pools (the requested sizes, or the defaults) and reads the resource packs. The
        /// stand-in engine cannot read the packs' format, so they come out empty.
        /// </summary>
        internal void Apply()
        {
            TilePoolActualSize = TilePoolRequestedSize != 0 ? TilePoolRequestedSize : DefaultTilePoolSize;
            AlgoPoolActualSize = AlgoPoolRequestedSize != 0 ? AlgoPoolRequestedSize : DefaultAlgoPoolSize;
            texturePack = new TexturePack();
            edgeTexturePack = new EdgeTexturePack();
            framePack = new FramePack();
        }

        private sealed class MemoryUsageStats : IMemoryUsageStats
        {
            internal MemoryUsageStats(uint total)
            {
                Total = total;
            }

            /// <summary>
            /// The stand-in engine keeps its images outside the pools, so none is in use.
            /// </summary>
            public uint Current
            {
                get { return 0; }
            }

            public uint Peak
            {
                get { return 0; }
            }

            public uint Total { get; private set; }
        }

        private sealed class TexturePack : List<ITextureInfo>, ITexturePack
        {
        }

        private sealed class EdgeTexturePack : List<IEdgeTextureInfo>, IEdgeTexturePack
        {
        }

        private sealed class FramePack : List<IFrameInfo>, IFramePack
        {
        }
    }
}
