/*
 * Runs raw image corrections for one client job at a time. Init performs the process-wide engine,
 * profile path and crash recovery setup once. Process then loads the source image, picks a CAF
 * profile, builds an Agent, schedules the targets of each enabled output on an AgentRunner, and
 * saves each output unless the run was cancelled. A per-instance lock guards Status and the swap
 * of processInfo, so only one Process call runs per instance and StopProcess can cancel it from
 * another thread. Engine callbacks and the unhandled exception handler report into the current
 * processInfo. Subclasses can replace how process info is created and how start, finish and fatal
 * errors are reported.
 */
using System;
using System.ServiceModel;
using System.Threading;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.DopCommon.WCF;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Filter;
using PelveNex.Logger;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using LandeZa.OpticsPro.Activation.Restrictions;
using System.Linq;
using System.Runtime.ExceptionServices;
using PelveNex.DopCor.OutputSettings;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;

namespace PelveNex.DopCor.Base
{
    /// <summary>
    /// Service supporting distant operation invocation through WCF
    /// </summary>
    abstract class DopCor<TProcessInfo>
        : Interfaces.IDopCor, IDisposable
        where TProcessInfo : ProcessInfo, new()
    {
        protected static readonly ILogger Logger = Log.Helper.DopCor();
        /// <summary>
        /// A single filter instance is shared by every DopCor instance and passed to each saver
        /// when it generates targets.
        /// </summary>
        internal static readonly DefaultFilter DefaultFilter = new DefaultFilter();
        /// <summary>
        /// This lock is static, so it serializes Init calls across all instances, not just within
        /// one.
        /// </summary>
        static readonly object InitializeLock = new object();
        /// <summary>
        /// Per-instance lock guarding Status and the assignment of processInfo, shared between
        /// Process and StopProcess.
        /// </summary>
        readonly object dopCorLock = new object();
        /// <summary>
        /// Process-wide flag: engine setup and crash registration succeed once per process, whatever
        /// the number of instances that call Init.
        /// </summary>
        static bool isInitializedSingle = false;
        /// <summary>
        /// Process info for the latest Process call. Each new call replaces it, and it is kept
        /// after the call ends, so Dispose and the crash handler reach the last one.
        /// </summary>
        TProcessInfo processInfo;
        /// <summary>
        /// Per-instance flag: a second Init on the same instance logs a warning and returns false.
        /// </summary>
        bool isInitialized;

        public event Interfaces.ProcessNotificationEventHandler ProcessFinished;
        public event Interfaces.ProcessNotificationEventHandler ProcessStarted;

        public Interfaces.DopCorStatus Status { get; private set; }

        /// <summary>
        /// Initialize DopCor
        /// </summary>
        /// <param name="options"></param>
        public bool Init(Interfaces.IDopCorInitOptions options)
        {
            if ( options == null )
                throw new ArgumentNullException("options");

            // The work done once per process runs under the lock, so another Init waits for it
            // and, after a failed setup, runs it again.
            lock ( InitializeLock )
            {
                if ( isInitialized )
                {
                    Logger.Warn("DopCor already initialized");
                    return false;
                }
                if ( !isInitializedSingle )
                {
                    try
                    {
                        // Recovery registration runs before the engine setup, so the crash
                        // handlers are hooked to this instance even when the setup that follows
                        // throws.
                        RegisterApplicationRecovery();
                        InitializeSingle(options);
                    }
                    catch ( Exception e )
                    {
                        // Any setup failure is logged and turned into false. isInitialized stays
                        // false, so the caller may call Init again.
                        Logger.Error(e, "Unable to initialize DopCor");
                        return false;
                    }
                    // Set once the setup has succeeded; that call alone fails when it does not.
                    isInitializedSingle = true;
                }
                isInitialized = true;
            }

            // Process runs only while Status is Idle, and Init sets Idle here after a successful
            // setup.
            Status = Interfaces.DopCorStatus.Idle;
            Logger.Debug("DopCor is initialized");
            return true;
        }

        /// <summary>
        /// Builds the correction engine only when EngineInitializer reports
        /// IsLargeVirtualSizeProcess. In every case it then stores the CAF paths and applies the
        /// GPU and OpenCL flags.
        /// </summary>
        static void InitializeSingle(Interfaces.IDopCorInitOptions options)
        {
            if (EngineInitializer.Instance.IsLargeVirtualSizeProcess)
            {
                // Engine data files are resolved relative to the folder of the executing assembly,
                // so they must sit beside it.
                var dataDirectory = Assembly.GetExecutingAssembly().Location;
                dataDirectory = Path.GetDirectoryName(dataDirectory);
                Log.Helper.DopCor().Info("Initialize correction engine. (Threads: {0}, TileManager enabled: {1}, TileManager pool: {2}MB, Algo pool: {3}MB, GPU: {4}, OpenCL: {5})",
                    options.MaxProcessingThreads, options.UseTileManager, options.TileMemoryPoolSize, options.AlgoMemoryPoolSize, options.UseGpuAcceleration, options.UseOpenCLAcceleration);
                var engineSettings = new CorrectionEngineSettings(options.MaxProcessingThreads, options.TileMemoryPoolSize, options.AlgoMemoryPoolSize,
                        Path.Combine(dataDirectory, "Plug-ins/dop.gpa"),
                        Path.Combine(dataDirectory, "Resources/fspred.dat"),
                        Path.Combine(dataDirectory, "Resources/Textures.lua"),
                        Path.Combine(dataDirectory, "Resources/Defects.lua"),
                        Path.Combine(dataDirectory, "Resources/Frames.lua"));
                engineSettings.TileManagerEnabled = options.UseTileManager;
                engineSettings.VolatileEnabled = options.UseVolatile;
                EngineInitializer.Instance.Initialize(engineSettings);
            }

            // Stores the CAF paths in ProfilesConfig's static overrides. A null path leaves that
            // setting at its default.
            ProfilesConfig.SetProfileConfig(options.CafsDatabase, options.CafsFolderPath);

            // These flags are written onto the engine settings after any engine creation above, so
            // they apply in both branches.
            EngineInitializer.Instance.EngineSettings.GpuEnabled = options.UseGpuAcceleration;
            EngineInitializer.Instance.EngineSettings.OpenClEnabled = options.UseOpenCLAcceleration;
        }

        /// <summary>
        /// Launch the process
        /// </summary>
        /// <returns> 
        ///     Returns <c>true</c> if process has been finished correctly 
        ///     or <c>false</c> if process has been canceled or encountered an error
        /// </returns>
        public bool Process(Interfaces.IProcessSettings settings)
        {
            // Claims the instance by moving Idle to Processing and creating a fresh processInfo
            // under the lock, so a concurrent Process or StopProcess sees a consistent pair. Any
            // other status makes this call return false and leaves the running job untouched.
            lock (dopCorLock)
            {
                if ( Status == Interfaces.DopCorStatus.Idle )
                {
                    Status = Interfaces.DopCorStatus.Processing;
                    processInfo = InitProcessInfo();
                }
                else
                {
                    Logger.Error("DopCor is not ready. Current status is '{0}' but expected was '{1}'", Status, Interfaces.DopCorStatus.Idle);
                    return false;
                }
            }

            try
            {
                // This point is reached only after the claim. Every exit from here passes through
                // the finally that restores Idle and raises the finish notification.
                RaiseProcessStarted(processInfo);
                var options = new LoadImageOptions() { XMPSidecar = settings.PreserveXMPMetadata };
                var sourceImageFileFormat = ImageIO.Instance.GetFileFormat(settings.SourceImagePath);
                using ( var sourceImage = ImageIO.Instance.LoadFullImage(settings.SourceImagePath, sourceImageFileFormat, options) )
                {
                    // Holds a read handle on the source file while the agent and savers run.
                    // FileShare.Read lets others read the file but not open it for writing until
                    // processing ends.
                    using (File.Open(settings.SourceImagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (var engine = new Agent(sourceImage))
                    {
                        // Engine errors reported through these handlers are appended to
                        // processInfo, and processInfo is then cancelled.
                        engine.AgentPrepared += AgentTargetPrepared;
                        engine.AgentProcessed += AgentTargetProcessed;
                        using (var profile = LoadProfile(settings, sourceImage.Exif, sourceImageFileFormat))
                        {
                            // With no profile, or with one that fails validation against the
                            // image, processing goes on without a CAF.
                            if (profile != null)
                            {
                                if (profile.ValidateImage(sourceImage))
                                {
                                    engine.SetProfile(profile);
                                }
                                else
                                {
                                    Logger.Warn("Image is not validated against caf: {0}", profile.Id);
                                }
                            }

                            using (var engineRunner = new AgentRunner())
                            {
                                try
                                {
                                    // The runner is attached to processInfo for the length of the
                                    // run and detached in the finally below, even when scheduling
                                    // or saving throws.
                                    processInfo.AssignAgentRunner(engineRunner);
                                    var engineTargetCollection = new Dictionary<ITarget, ImageSaver>();
                                    // Writes OutputRotation into the shared ProcessingParameters
                                    // dictionary before any saver is built, so every saver sees
                                    // it.
                                    SetOutputRotation(sourceImage, ref settings);
                                    var fileOutputSettingsCollection = settings.OutputSettings.Where(s => s.Enabled);

                                    // Each enabled entry must be a FileOutputSettings. Otherwise
                                    // the foreach cast throws outside the per-output try, the
                                    // outer catch records the error, and the whole call returns
                                    // false.
                                    foreach (FileOutputSettings fileSettings in fileOutputSettingsCollection)
                                    {
                                        ImageSaver saver = null;
                                        if (fileSettings.FormatType == LandeZa.OpticsPro.Interfaces.OutputSettings.OutputFormatType.Dng)
                                        {
                                            saver = new ImageSaverDNG(settings.SourceImagePath, settings.ProcessingParameters, fileSettings);
                                        }
                                        else
                                        {
                                            saver = new ImageSaver(settings.SourceImagePath, settings.ProcessingParameters, fileSettings);
                                        }

                                        // A failure for one output, such as a bad path, bad
                                        // settings or failed target generation, is recorded and
                                        // that output is skipped. The other outputs still run.
                                        try
                                        {
                                            saver.IsValidOutputFilePath(ImageSaver.GetOutputFilePath(saver.SourceImagePath, saver.OutputSettings));
                                            saver.ApplyOutputSettings();
                                            var targetList = saver.GenerateTargets(engine, fileSettings, DefaultFilter).ToList();
                                            // Only the first generated target keys the saver; the
                                            // rest of that output's targets are scheduled but
                                            // never used as keys. Add throws on a repeated key,
                                            // and the catch below records that error.
                                            engineTargetCollection.Add(targetList[0], saver);

                                            foreach (var et in targetList)
                                            {
                                                // Each target gets a prepare step and then a process
                                                // step, both at scale 0.
                                                engineRunner.SchedulePrepare(et, 0);
                                                engineRunner.ScheduleProcess(et, 0);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            processInfo.AppendError(e);
                                        }
                                    }

                                    // When every output was skipped or none is enabled, nothing
                                    // runs. The return value then depends only on processInfo's
                                    // recorded errors and cancel state.
                                    if (engineTargetCollection.Count == 0)
                                    {
                                        Log.Helper.DopCor().Error("No target to process");
                                    }
                                    else
                                    {
                                        engineRunner.Run();

                                        // Save correction only if there is no error or cancel
                                        if ( !engineRunner.IsCancelled )
                                        {
                                            // Each output is saved once, through the saver keyed
                                            // by its first target, and that saver's targets are
                                            // then cleared.
                                            foreach (Target target in engineTargetCollection.Keys)
                                            {
                                                ImageSaver saver = engineTargetCollection[target];
                                                saver.Save(sourceImage, processInfo);
                                                saver.ClearTargets();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    processInfo.ResetAgentRunner();
                                }
                            }
                        }
                    }
                }

                // Returns true only when no error was recorded and processInfo was not cancelled.
                // An output that failed earlier makes the call false even if the others were
                // saved.
                return !processInfo.HasErrors && !processInfo.IsCancelled;
            }
            catch ( Exception e )
            {
                // Any other exception is recorded on processInfo and turned into false. This
                // covers failures in image loading, opening the file, rotation conversion and the
                // output cast.
                processInfo.AppendError(e);
                return false;
            }
            finally
            {
                // Idle is restored under the lock before the finish notification, so a handler
                // reacting to that notification may start the next Process.
                lock ( dopCorLock )
                {
                    Status = Interfaces.DopCorStatus.Idle;
                }
                RaiseProcessFinished(processInfo);
            }
        }

        /// <summary>
        /// Returns a loaded CAF profile for the image, or null. If the body restriction check
        /// rejects the camera or throws, the result is null. An OutputProfileID parameter selects
        /// the profile by id, and an empty value means no profile. Without that parameter the
        /// profile is matched from the EXIF data and used only when exactly one matches, so zero or
        /// several matches give null.
        /// </summary>
        private static IProfile LoadProfile(Interfaces.IProcessSettings settings, IExif exif, FileFormat fileFormat)
        {
            object value;
            try
            {
                if (!CameraBodyRestriction.Instance.IsBodyAllowed(exif, fileFormat))
                {
                    return null;
                }
            }
            catch ( Exception e )
            {
                Logger.Error(e, "Unable to check BodyAllowed state");
                return null;
            }

            IProfile profile = null;
            var profilesManager = Extensibility.ServiceLocatorHelperExtension.ServiceLocator(Extensibility.Services.Helper).GetModule<IProfilesManager>();
            // The profiles list is loaded and the default CAF folder added before any lookup. The
            // list is unloaded again before the chosen profile's data is loaded.
            profilesManager.LoadProfilesList();
            profilesManager.AddCafsFromDefaultDirectory();
            if (settings.ProcessingParameters.TryGetValue("OutputProfileID", out value))
            {
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    Logger.Debug("Caf file manually specified: No Caf");
                }
                else
                {
                    Logger.Debug("Caf file manually specified: {0}", value.ToString());
                    profile = profilesManager.GetProfile(value.ToString());
                    if (profile == null)
                    {
                        Logger.Warn("Caf file '{0}' not found", value);
                    }
                }
            }
            else
            {
                Logger.Debug("Caf file automatically detected");
                var profiles = profilesManager.GetProfiles(exif);
                if (profiles.Count == 1)
                {
                    profile = profiles[0];
                }
                else
                {
                    Logger.Warn("Unable to retrieve Caf. {0} profile(s) found.", profiles.Count);
                }
            }
            profilesManager.UnloadProfilesList();

            if (profile != null)
            {
                Logger.Debug("Use Caf file: {0} ({1})", profile.Id, profile.Description);
                // Profile data is loaded only if it is not already loaded. Process disposes the
                // returned profile through its using block.
                if (!profile.IsLoaded)
                    profile.LoadData();
                return profile;
            }
            return null;
        }

        /// <summary>
        /// Computes OutputRotation as UserRotation minus LoadRotation, wrapped with +4 and % 4; a
        /// missing key counts as 0. For example, user 1 and load 3 give (1 - 3 + 4) % 4 = 2. The
        /// result stays non-negative only while the difference is at least -4. Values that
        /// Convert.ToInt32 cannot convert throw to the caller.
        /// </summary>
        static void SetOutputRotation(IImage sourceImage, ref Interfaces.IProcessSettings settings)
        {
            object userRotationObject;
            if (!settings.ProcessingParameters.TryGetValue("UserRotation", out userRotationObject))
                userRotationObject = 0;

            object loadRotationObject;
            if (!settings.ProcessingParameters.TryGetValue("LoadRotation", out loadRotationObject))
                loadRotationObject = 0;

            var totalCorrection = (Convert.ToInt32(userRotationObject) - Convert.ToInt32(loadRotationObject) + 4) % 4;
            Logger.Debug("Rotation : {0}", (short)totalCorrection);
            // Stored as a short in the settings' own dictionary, so the caller and every saver see
            // the change.
            settings.ProcessingParameters["OutputRotation"] = (short)totalCorrection;
        }

        /// <summary>
        /// Dispose the instance
        /// </summary>
        public void Dispose()
        {
            // Disposes only the process info from the latest Process call.
            if (processInfo != null)
            {
                processInfo.Dispose();
            }
        }

        /// <summary>
        /// Stop the current processing. Does nothing if not is not processing.
        /// </summary>
        public void StopProcess()
        {
            lock ( dopCorLock )
            {
                // Only a job that is Processing can be cancelled. In any other status the request
                // is logged and ignored.
                if ( Status == Interfaces.DopCorStatus.Processing )
                {
                    if ( processInfo != null )
                    {
                        Logger.Warn("Stop process requested");
                        processInfo.Cancel();
                    }
                }
                else
                {
                    Log.Helper.DopCor().Warn("Unable to stop process. Current status is '{0}' but expected was '{1}'", Status, Interfaces.DopCorStatus.Processing);
                }
            }
        }

        void AgentTargetPrepared(string targetName, uint scale, IImage image, IDictionary<string, object> correctionSettings, EngineException exception)
        {
            Log.Helper.DopCor().Debug("Target '{0}' at scale '{1}' did prepare", targetName, scale);

            // An error in any target stops the whole job: the exception is recorded and
            // processInfo is cancelled, which makes Process return false.
            if ( exception != null )
            {
                processInfo.AppendError(exception);
                processInfo.Cancel();
            }
        }

        void AgentTargetProcessed(string name, uint scale, PelveNex.CorrectionEngine.Interfaces.Engine.IRegion region, IImage image, IDictionary<string, object> correctionSettings, EngineException exception)
        {
            Log.Helper.DopCor().Debug("Target '{0}' at scale '{1}' for region '{2}' did process", name, scale, region.ToString());

            if ( exception != null )
            {
                processInfo.AppendError(exception);
                processInfo.Cancel();
            }
        }

        /// <summary>
        /// When Started
        /// </summary>
        protected virtual void RaiseProcessStarted(Interfaces.IProcessInfo pi)
        {
            // Copying the delegate first keeps a handler that unsubscribes between the null check
            // and the call from causing a null invocation.
            var handler = ProcessStarted;
            if ( handler != null )
            {
                handler(this, pi);
            }
        }

        /// <summary>
        /// When Finished
        /// </summary>
        protected virtual void RaiseProcessFinished(Interfaces.IProcessInfo pi)
        {
            var handler = ProcessFinished;
            if ( handler != null )
            {
                handler(this, pi);
            }
        }

        /// <summary>
        /// Initialize the process information
        /// </summary>
        protected virtual TProcessInfo InitProcessInfo()
        {
            // Relies on the new() constraint on TProcessInfo. Subclasses may override this to host
            // or wire up the new instance.
            return new TProcessInfo();
        }

        protected virtual void ReportFatalError()
        {
            Logger.Fatal("Dopcor crashed because of an unhandled exception.");
        }

        #region Crash handling

        /// <summary>
        /// Hooks the AppDomain unhandled-exception event to this instance. On Vista or later it
        /// also registers HandleApplicationRecovery with Windows Restart and Recovery, using a 5000
        /// ms ping interval. Because this runs inside the once-per-process setup, the handlers stay
        /// bound to the instance whose Init ran it.
        /// </summary>
        void RegisterApplicationRecovery()
        {
            AppDomain.CurrentDomain.UnhandledException += UnhandledException;
            if (MS.WindowsAPICodePack.Internal.CoreHelpers.RunningOnVista)
            {
                Microsoft.WindowsAPICodePack.ApplicationServices.ApplicationRestartRecoveryManager.RegisterForApplicationRecovery(
                    new Microsoft.WindowsAPICodePack.ApplicationServices.RecoverySettings(
                        new Microsoft.WindowsAPICodePack.ApplicationServices.RecoveryData(HandleApplicationRecovery, null),
                        5000));
            }
        }

        /// <summary>
        /// Recovery callback that Windows runs after a crash. It must signal progress within the
        /// ping interval, so a 1000 ms timer keeps calling ApplicationRecoveryInProgress while
        /// ReportFatalError runs. The finally always reports recovery as finished.
        /// </summary>
        int HandleApplicationRecovery(object state)
        {
            try
            {
                Microsoft.WindowsAPICodePack.ApplicationServices.ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress();

                var timer = new System.Timers.Timer(1000) { AutoReset = true };
                timer.Elapsed += (s, e) => Microsoft.WindowsAPICodePack.ApplicationServices.ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress();
                timer.Start();

                ReportFatalError();

                timer.Stop();
            }
            finally
            {
                Microsoft.WindowsAPICodePack.ApplicationServices.ApplicationRestartRecoveryManager.ApplicationRecoveryFinished(true);
            }
            return 0;
        }

        /// <summary>
        /// The attribute lets this handler run for corrupted-state exceptions under .NET Framework.
        /// With a debugger attached the exception is rethrown so the debugger stops on it.
        /// Otherwise it is logged and recorded on the current processInfo.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = e.ExceptionObject as Exception;

            if (System.Diagnostics.Debugger.IsAttached)
            {
                throw exception;
            }
            Log.Helper.DopCor().Fatal(exception, "UnhandledException");
            if (processInfo != null)
            {
                processInfo.AppendError(exception);
            }
        }

        #endregion
    }
}
