/*
 * Builds the correction engine's start-up options. The constructor reads the CAF database path and
 * CAF folder from the profiles module found through the service locator, and takes the OpenCL flag
 * from the engine initializer's settings. It turns GPU acceleration off, sets both memory pools to
 * 512, and splits the processor count across the given number of processes. The properties are
 * DataContract members so the options can be serialized.
 */
using System;
using System.Runtime.Serialization;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.DopCor.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Profiles.Interfaces;

namespace LandeZa.OpticsPro.Processing
{
  [DataContract]
  public class DopCorInitOptionsImpl : IDopCorInitOptions
  {
    public DopCorInitOptionsImpl(bool useLegacyFilmpack, int dopProcessCount)
    {
      // Both the service locator and EngineInitializer.Instance are read here, so they must be set
      // up before this object is built.
      var sl = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper);
      var profilesService = sl.GetModule<IProfilesManager>();

      CafsDatabase = profilesService.ProfilesConfig.CafDbFilePath;
      CafsFolderPath = profilesService.ProfilesConfig.CafFilesDirectory;
      UseGpuAcceleration = false;
      UseOpenCLAcceleration = EngineInitializer.Instance.EngineSettings.OpenClEnabled;
      UseLegacyFilmpackColorHandling = useLegacyFilmpack;

      // Set the default SDK memory occupation to 512
      //  as required for PhotoLab-6192
      TileMemoryPoolSize = 512;
      AlgoMemoryPoolSize = 512;

      // -PhotoLab-7337
      ushort threadCount = (ushort)Environment.ProcessorCount;
      if (dopProcessCount > 0)
      {
        // The count is rounded up, so each process keeps at least one thread. For example, 8 cores
        // and 3 processes give ceil(2.67) = 3. A dopProcessCount of 0 or less keeps the full
        // processor count.
        threadCount = (ushort)Math.Ceiling(threadCount / (double)dopProcessCount);
      }

      MaxProcessingThreads = threadCount;
    }

    #region IDopCorInitOptions Members

    [DataMember]
    public ushort MaxProcessingThreads { get; set; }

    // PRF and SIP
    [DataMember]
    public string CafsDatabase { get; private set; }

    [DataMember]
    public string CafsFolderPath { get; private set; }

    // Memory
    [DataMember]
    public ushort ReservedMemory { get; private set; }

    [DataMember]
    public ushort TileMemoryPoolSize { get; private set; }

    [DataMember]
    public ushort AlgoMemoryPoolSize { get; set; }

    // GPU
    [DataMember]
    public bool UseGpuAcceleration { get; internal set; }

    [DataMember]
    public bool UseOpenCLAcceleration { get; private set; }

    [DataMember]
    public bool UseLegacyFilmpackColorHandling { get; private set; }

    #endregion
  }
}
