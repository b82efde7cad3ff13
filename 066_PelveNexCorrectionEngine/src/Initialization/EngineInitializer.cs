using System;
using PelveNex.CorrectionEngine.Interfaces.Initialization;

namespace PelveNex.CorrectionEngine.Initialization
{
    /// <summary>
    /// Starts and stops the engine once per process. EngineSettings is null until Initialize and
    /// again after Deinitialize; Deinitializing is raised while the engine still runs, so holders of
    /// engine objects can release them first.
    /// </summary>
    public class EngineInitializer : SingletonProviderBase<EngineInitializer>, IEngineInitializer
    {
        private readonly object sync = new object();
        private CorrectionEngineSettings engineSettings;

        public event Action Deinitializing;

        /// <summary>
        /// Raised when the engine cannot allocate pool memory; the stand-in engine allocates no
        /// pools.
        /// </summary>
        public event MemoryAllocationFailureHandler MemoryAllocationFailed;

        public ICorrectionEngineSettings EngineSettings
        {
            get { return engineSettings; }
        }

        public bool IsInitialized
        {
            get { return engineSettings != null; }
        }

        /// <summary>
        /// A 64-bit process, whose address space holds the engine's pools.
        /// </summary>
        public bool IsLargeVirtualSizeProcess
        {
            get { return Environment.Is64BitProcess; }
        }

        /// <summary>
        /// The engine's release: here the stand-in engine's version.
        /// </summary>
        public Version FrameworkVersion
        {
            get { return typeof(LandeZa.Engine).Assembly.GetName().Version; }
        }

        /// <summary>
        /// The source revision the engine was built from; the stand-in engine has none.
        /// </summary>
        public string FrameworkCommit
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Starts the engine with these settings, which then serve as EngineSettings. A running
        /// engine must be deinitialized first.
        /// </summary>
        public void Initialize(CorrectionEngineSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            lock (sync)
            {
                if (engineSettings != null)
                {
                    throw new InvalidOperationException("The correction engine is already initialized; call Deinitialize first.");
                }

                settings.Apply();
                engineSettings = settings;
            }
        }

        /// <summary>
        /// Does nothing when the engine is not running.
        /// </summary>
        public void Deinitialize()
        {
            lock (sync)
            {
                if (engineSettings == null)
                {
                    return;
                }

                Deinitializing?.Invoke();
                engineSettings = null;
            }
        }
    }
}
