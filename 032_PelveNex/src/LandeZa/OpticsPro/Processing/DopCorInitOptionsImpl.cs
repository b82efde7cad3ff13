/*
 * Builds the DopCor start-up options from the current profile configuration, the engine settings
 * and the caller's arguments, and serializes them as a data contract. The constructor reads the
 * CAF paths from the profiles manager and the OpenCL, tile manager and volatile flags from the
 * engine settings, so both services must be ready when it runs. Init later writes the CAF paths
 * and the OpenCL flag back through those same objects.
 */
using System.Runtime.Serialization;
using System;

namespace LandeZa.OpticsPro.Processing
{
    /// <summary>
    /// DopCor Initialization option
    /// </summary>
    [DataContract]
    public class DopCorInitOptionsImpl
        : PelveNex.DopCor.Interfaces.IDopCorInitOptions
    {
        public DopCorInitOptionsImpl(
            bool useLegacyFilmpack,
            int dopProcessCount,
            ushort tilePoolSize)
        {
            var profilesManager = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<PelveNex.Profiles.Interfaces.IProfilesManager>();
            CafsDatabase = profilesManager.ProfilesConfig.CafDbFilePath;
            CafsFolderPath = profilesManager.ProfilesConfig.CafFilesDirectory;
            
            UseGpuAcceleration = false;
            UseOpenCLAcceleration = PelveNex.CorrectionEngine.Initialization.EngineInitializer.Instance.EngineSettings.OpenClEnabled;

            UseLegacyFilmpackColorHandling = useLegacyFilmpack;
            
            TileMemoryPoolSize = tilePoolSize;
            // The algorithm pool size is fixed here and is not taken from the caller.
            // AlgoMemoryPoolSize keeps a public setter, so it can still be changed afterwards.
            AlgoMemoryPoolSize = 512;

            UseTileManager = PelveNex.CorrectionEngine.Initialization.EngineInitializer.Instance.EngineSettings.TileManagerEnabled;
            UseVolatile = PelveNex.CorrectionEngine.Initialization.EngineInitializer.Instance.EngineSettings.VolatileEnabled;

            ushort threadCount = (ushort)Environment.ProcessorCount;
            // A count of zero or less keeps every processor for this process. Otherwise the
            // processors are split between processes and rounded up: 8 processors over 3 processes
            // gives ceil(8/3) = 3 threads each.
            if (dopProcessCount > 0)
            {
                //Distribute evenly the threads available between process
                threadCount = (ushort)Math.Ceiling((double)threadCount / dopProcessCount);
            }
            MaxProcessingThreads = threadCount;
        }

        [DataMember]
        public ushort MaxProcessingThreads { get; set; }

        [DataMember]
        public string CafsDatabase { get; private set; }

        [DataMember]
        public string CafsFolderPath { get; private set; }

        [DataMember]
        public ushort ReservedMemory { get; private set; }

        [DataMember]
        public ushort TileMemoryPoolSize { get; private set; }

        [DataMember]
        public ushort AlgoMemoryPoolSize { get; set; }

        [DataMember]
        public bool UseGpuAcceleration { get; internal set; }

        [DataMember]
        public bool UseOpenCLAcceleration { get; private set; }

        [DataMember]
        public bool UseTileManager { get; private set; }

        [DataMember]
        public bool UseVolatile { get; private set; }

        [DataMember]
        public bool UseLegacyFilmpackColorHandling { get; private set; }
    }
}
