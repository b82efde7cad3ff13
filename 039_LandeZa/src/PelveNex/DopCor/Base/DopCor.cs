/*
 * Runs image correction jobs. Init sets up the shared correction engine once per closed generic
 * type. Process loads a source image, picks a camera profile, builds one ImageSaver for each
 * enabled output, schedules their targets on an AgentRunner and saves the results after the run.
 * Status moves from Idle to Processing under dopCorLock and goes back to Idle in Process's finally
 * block, so Process returns false before a successful Init or while another run is active. The
 * current TProcessInfo collects errors and cancellation from the agent callbacks, StopProcess and
 * the unhandled-exception handler, and is passed to the ProcessStarted and ProcessFinished events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Timers;
using DopInterfaces;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.CorrectionEngine;
using PelveNex.CorrectionEngine.CorrectionProvider;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Filter;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Initialization;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.DopCor.Interfaces;
using PelveNex.DopCor.OutputSettings;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Extension;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;
using Microsoft.WindowsAPICodePack.ApplicationServices;
using MS.WindowsAPICodePack.Internal;
using LandeZaActivation;

namespace PelveNex.DopCor.Base
{
    /// <summary>
    /// TProcessInfo needs a parameterless constructor because InitProcessInfo builds a new one for
    /// every Process call by default; subclasses can override that, the event raisers and
    /// ReportFatalError.
    /// </summary>
    internal abstract class DopCor<TProcessInfo>
        : IDopCor
        where TProcessInfo : ProcessInfo, new()
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so this lock and
        /// isInitializedSingle are shared by all instances with the same TProcessInfo but not
        /// across different TProcessInfo types.
        /// </summary>
        private static readonly object InitializeLock = new object();
        protected static readonly ILogger Logger = Log.Helper.DopCor();
        /// <summary>
        /// Passed to every ImageSaver.GenerateTargets call in Process.
        /// </summary>
        internal static readonly DefaultFilter DefaultFilter = new DefaultFilter();

        /// <summary>
        /// Guards Status and the replacement of processInfo; Init uses InitializeLock instead.
        /// </summary>
        private readonly object dopCorLock = new object();

        /// <summary>
        /// Replaced at the start of each Process call and kept after it ends, so the finished
        /// event, Dispose and the unhandled-exception handler all see the most recent run.
        /// </summary>
        private TProcessInfo processInfo;

        /// <summary>
        /// Set once Init has been called on this object, even when the shared setup then fails.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Set by the first instance to reach Init; later instances skip InitializeSingle and the
        /// recovery registration.
        /// </summary>
        private static bool isInitializedSingle;

        protected DopCor()
        {
        }

        #region IDopCor Members

        public event ProcessNotificationEventHandler ProcessFinished;
        public event ProcessNotificationEventHandler ProcessStarted;

        public DopCorStatus Status { get; private set; }

        public bool Init(IDopCorInitOptions options)
        {

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            // The decision is made inside the lock but the setup runs outside it, so a concurrent
            // Init on another instance returns true without waiting for the shared setup to
            // finish.
            bool doInit = false;
            lock (InitializeLock)
            {
                // A second Init on the same object returns false even if the first one failed,
                // because isInitialized is set before the setup runs.
                if (this.isInitialized)
                {
                    Logger.Warn("DopCor already initialized");
                    return false;
                }

                if (!isInitializedSingle)
                {
                    doInit = true;
                    // Set it that soon to protect from concurrent init.
                    isInitializedSingle = true;
                }

                this.isInitialized = true;
            }

            if (doInit)
            {
                // If either step throws, both flags stay set and Status is not set to Idle, so
                // this instance cannot process and later Init calls on it return false.
                try
                {
                    this.RegisterApplicationRecovery();

                    InitializeSingle(options);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to initialize DopCor");
                    return false;
                }
            }

            // Reached both by the instance that did the shared setup and by later instances that
            // skipped it.
            this.Status = DopCorStatus.Idle;
            Logger.Debug("DopCor is initialized");
            return true;
        }

        public bool Process(IProcessSettings settings)
        {
            // The Idle check and the switch to Processing happen together under the lock, so two
            // concurrent calls cannot both start; the second one returns false.
            lock (this.dopCorLock)
            {
                if (this.Status == DopCorStatus.Idle)
                {
                    this.Status = DopCorStatus.Processing;

                    // Initialize process info
                    this.processInfo = this.InitProcessInfo();
                }
                else
                {
                    Logger.Error(
                        "DopCor is not ready. Current status is '{0}' but expected was '{1}'",
                        this.Status,
                        DopCorStatus.Idle);
                    return false;
                }
            }

            // From here on, errors are recorded in processInfo rather than thrown; the finally
            // block restores Idle and raises ProcessFinished, including when this try fails early.
            try
            {
                this.RaiseProcessStarted(this.processInfo);

                var options = new LoadImageOptions();
                options.XMPSidecar = settings.PreserveXMPMetadata;
                var fileFormat = SingletonProviderBase<ImageIO, ImageIO>.Instance.GetFileFormat(settings.SourceImagePath);
                var image = SingletonProviderBase<ImageIO, ImageIO>.Instance.LoadFullImage(settings.SourceImagePath, fileFormat, options);
                // The image and a read-only handle on the source file stay open for the whole run;
                // FileShare.Read lets other readers open the file meanwhile.
                using (image)
                using (var sourceStream = File.Open(settings.SourceImagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (var agent = new Agent(image))
                    {
                        // Both handlers record any engine exception in processInfo and cancel it.
                        agent.AgentPrepared += this.AgentTargetPrepared;
                        agent.AgentProcessed += this.AgentTargetProcessed;
                        // LoadProfile returns null when no profile applies, and the image is then
                        // processed without one; a profile that fails ValidateImage is only logged
                        // and is not applied either.
                        using (IProfile profile = LoadProfile(settings, image.Exif, fileFormat))
                        {
                            if (profile != null)
                            {
                                if (profile.ValidateImage(image))
                                {
                                    agent.SetProfile(profile);
                                }
                                else
                                {
                                    Log.Helper.DopCor().Warn("Image is not validated against caf: {0}", profile.Id);
                                }
                            }

                            using (var runner = new AgentRunner())
                            {
                                try
                                {
                                    // The runner is attached to processInfo for the length of the
                                    // run and detached in the finally block below, even if
                                    // scheduling or saving throws.
                                    this.processInfo.AssignAgentRunner(runner);
                                    // Keyed by the first target each saver generates, so each
                                    // saver appears once and the save loop below can find it after
                                    // the run.
                                    var imageSavers = new Dictionary<ITarget, ImageSaver>();
                                    // Must run before the savers are built, because it writes
                                    // OutputRotation into the same ProcessingParameters dictionary
                                    // that is passed to each saver.
                                    SetOutputRotation(image, ref settings);

                                    foreach (FileOutputSettings outputSettings in settings.OutputSettings.Where(s => s.Enabled))
                                    {
                                        ImageSaver imageSaver = null;
                                        // DNG outputs use ImageSaverDNG, which derives from
                                        // ImageSaver; every other format uses ImageSaver itself.
                                        if (outputSettings.FormatType == OutputFormatType.DNG)
                                        {
                                            imageSaver = new ImageSaverDNG(settings.SourceImagePath, settings.ProcessingParameters, outputSettings);
                                        }
                                        else
                                        {
                                            imageSaver = new ImageSaver(settings.SourceImagePath, settings.ProcessingParameters, outputSettings);
                                        }
                                        
                                        // A failure for one output, such as an exception from the
                                        // path check, no targets (targets[0] throws) or a first
                                        // target already used as a key, is recorded and the loop
                                        // moves on to the next output; Process will still return
                                        // false.
                                        try
                                        {
                                            imageSaver.IsValidOutputFilePath(
                                                ImageSaver.GetOutputFilePath(
                                                    imageSaver.SourceImagePath, imageSaver.OutputSettings));
                                            imageSaver.ApplyOutputSettings();
                                            List<ITarget> targets =
                                                imageSaver.GenerateTargets(agent, outputSettings, DefaultFilter).ToList();
                                            
                                            imageSavers.Add(targets[0], imageSaver);
                                            foreach (var target in targets)
                                            {
                                                // Every target is scheduled for both prepare and
                                                // process at scale 0.
                                                runner.SchedulePrepare(target, 0u);
                                                runner.ScheduleProcess(target, 0u);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            this.processInfo.AppendError(ex);
                                        }
                                    }

                                    // When every output was disabled or failed, nothing runs and
                                    // nothing is saved; the return value then depends only on
                                    // errors already recorded.
                                    if (imageSavers.Count == 0)
                                    {
                                        Log.Helper.DopCor().Error("No target to process");
                                    }
                                    else
                                    {
                                        runner.Run();
                                        // Saving is skipped for all outputs after a cancellation,
                                        // so a cancelled run writes no output.
                                        if (!runner.IsCancelled)
                                        {
                                            // Each saver writes from the same image object the
                                            // agent was built on, then clears its targets.
                                            foreach (Target target in imageSavers.Keys)
                                            {
                                                ImageSaver imageSaver = imageSavers[target];
                                                imageSaver.Save(image, this.processInfo);
                                                imageSaver.ClearTargets();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    this.processInfo.ResetAgentRunner();
                                }
                            }
                        }
                    }
                }

                // True only when no error was recorded and the run was not cancelled; for example,
                // if one of two outputs failed its path check, the other is still saved but this
                // returns false.
                return !this.processInfo.HasErrors && !this.processInfo.IsCancelled;
            }
            catch (Exception ex)
            {
                // Failures outside the per-output loop, such as loading the image, end up here.
                this.processInfo.AppendError(ex);
                return false;
            }
            finally
            {
                lock (this.dopCorLock)
                {
                    // Idle is restored before ProcessFinished is raised, so a handler may start
                    // another Process call.
                    this.Status = DopCorStatus.Idle;
                }

                this.RaiseProcessFinished(this.processInfo);
            }
        }

        public void StopProcess()
        {
            // Only marks processInfo as cancelled; the run itself ends inside Process, which then
            // returns false and resets Status.
            lock (this.dopCorLock)
            {
                if (this.Status == DopCorStatus.Processing)
                {
                    if (this.processInfo != null)
                    {
                        Logger.Warn("Stop process requested");
                        this.processInfo.Cancel();
                    }
                }
                else
                {
                    Log.Helper.DopCor().Warn(
                        "Unable to stop process. Current status is '{0}' but expected was '{1}'",
                        this.Status,
                        DopCorStatus.Processing);
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Disposes the processInfo of the most recent Process call, if there was one.
            if (this.processInfo != null)
            {
                this.processInfo.Dispose();
            }
        }

        #endregion

        #region Private protected functions

        /// <summary>
        /// Called under dopCorLock at the start of each Process call, giving every run a fresh
        /// record of errors and cancellation.
        /// </summary>
        protected virtual TProcessInfo InitProcessInfo()
        {
            return new TProcessInfo();
        }

        protected virtual void RaiseProcessStarted(IProcessInfo pi)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot lead to invoking null.
            var handler = this.ProcessStarted;
            if (handler != null)
            {
                handler(this, pi);
            }
        }

        protected virtual void RaiseProcessFinished(IProcessInfo pi)
        {
            var handler = this.ProcessFinished;
            if (handler != null)
            {
                handler(this, pi);
            }
        }

        /// <summary>
        /// Runs inside the Windows recovery callback while a timer keeps reporting progress.
        /// </summary>
        protected virtual void ReportFatalError()
        {
            Logger.Fatal("Dopcor crashed because of an unhandled exception.");
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Returns null for a disallowed camera body, a failed body check, an empty or unknown
        /// OutputProfileID, or when automatic detection finds zero or several matches.
        /// </summary>
        private static IProfile LoadProfile(IProcessSettings settings, IExif exif, FileFormat fileFormat)
        {
            try
            {
                if (!CameraBodyRestriction.Instance.IsBodyAllowed(exif, fileFormat))
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to check BodyAllowed state");
                return null;
            }

            IProfile profile = null;
            var locator = Services.Helper.ServiceLocator();
            var profilesManager = locator.GetModule<IProfilesManager>();
            // The profiles list is loaded on each call and unloaded once the choice is made; a
            // returned profile loads its own data separately below.
            profilesManager.LoadProfilesList();
            profilesManager.AddCafsFromDefaultDirectory();
            object parameterProfileId;
            // An OutputProfileID entry, even an empty one, turns off automatic detection, and an
            // empty value means no profile at all.
            if (settings.ProcessingParameters.TryGetValue("OutputProfileID", out parameterProfileId))
            {
                if (string.IsNullOrEmpty(parameterProfileId.ToString()))
                {
                    Logger.Debug("Caf file manually specified: No Caf");
                }
                else
                {
                    Logger.Debug("Caf file manually specified: {0}", parameterProfileId.ToString());
                    profile = profilesManager.GetProfile(parameterProfileId.ToString());
                    if (profile == null)
                    {
                        Logger.Warn("Caf file '{0}' not found", parameterProfileId.ToString());
                    }
                }
            }
            else
            {
                Logger.Debug("Caf file automatically detected");
                var candidateProfiles = profilesManager.GetProfiles(exif);
                // A profile is picked automatically only when exactly one matches the EXIF data;
                // for example, two candidates give no profile and a warning.
                if (candidateProfiles.Count == 1)
                {
                    profile = candidateProfiles[0];
                }
                else
                {
                    Logger.Warn("Unable to retrieve Caf. {0} profile(s) found.", candidateProfiles.Count);
                }
            }

            profilesManager.UnloadProfilesList();

            if (profile != null)
            {
                Logger.Debug("Use Caf file: {0} ({1})", profile.Id, profile.Description);
                // The caller disposes the returned profile through its using block in Process.
                if (!profile.IsLoaded)
                {
                    profile.LoadData();
                }

                return profile;
            }

            return null;
        }

        private static void InitializeSingle(IDopCorInitOptions options)
        {
            // The engine gets the pool sizes only when IsLargeVirtualSizeProcess is true; the GPU
            // and OpenCL flags below are set either way.
            if (EngineInitializer.Instance.IsLargeVirtualSizeProcess)
            {
                Log.Helper.DopCor().Info(
                    "Initialize correction engine. (Threads: {0}, Tile pool: {1}MB, Algo pool: {2}MB, GPU: {3}, OpenCL: {4})",
                    options.MaxProcessingThreads,
                    options.TileMemoryPoolSize,
                    options.AlgoMemoryPoolSize,
                    options.UseGpuAcceleration,
                    options.UseOpenCLAcceleration);
                EngineInitializer.Instance.Initialize(
                    new CorrectionEngineSettings((uint)options.TileMemoryPoolSize, (uint)options.AlgoMemoryPoolSize));
            }

            LandeZa.OpticsPro.DopCommon.ProfilesConfig.SetProfileConfig(
                options.CafsDatabase, options.CafsFolderPath);

            EngineInitializer.Instance.EngineSettings.GpuEnabled = options.UseGpuAcceleration;
            EngineInitializer.Instance.EngineSettings.OpenClEnabled = options.UseOpenCLAcceleration;

            // Plug-in and resource paths are built relative to the directory that holds this
            // assembly, not the working directory.
            var l = Assembly.GetExecutingAssembly().Location;
            l = Path.GetDirectoryName(l);
            // Each cast expects the module registered under that name to be that concrete type;
            // any other type throws InvalidCastException, which Init catches, making it return
            // false.
            var grainProvider =
                (GrainProvider)
                Services.Helper.ServiceLocator().GetModule<ICorrectionProvider>("GrainProvider");
            grainProvider.GrainFilePath = Path.Combine(l, "Plug-ins/dop.gpa");
            var texturingProvider =
                (TexturingProvider)
                Services.Helper.ServiceLocator().GetModule<ICorrectionProvider>("TexturingProvider");
            texturingProvider.TexturePackPath = Path.Combine(l, "Resources/Textures.lua");
            var edgeTexturingProvider =
                (EdgeTexturingProvider)
                Services.Helper.ServiceLocator().GetModule<ICorrectionProvider>("EdgeTexturingProvider");
            edgeTexturingProvider.EdgeTexturePackPath = Path.Combine(l, "Resources/Defects.lua");
            var framingProvider =
                (FramingProvider)
                Services.Helper.ServiceLocator().GetModule<ICorrectionProvider>("FramingProvider");
            framingProvider.FramePackPath = Path.Combine(l, "Resources/Frames.lua");

            EngineInitializer.Instance.RegisterCorrections();

            // The handler ignores the thread count passed in and returns the configured maximum.
            EngineInitializer.Instance.ThreadPoolStarting +=
                delegate(uint t) { return options.MaxProcessingThreads; };
        }

        /// <summary>
        /// settings is passed by ref, but only its ProcessingParameters dictionary is changed here.
        /// </summary>
        private static void SetOutputRotation(
            IImage sourceImage, ref IProcessSettings settings)
        {

            object parameterValue;
            if (!settings.ProcessingParameters.TryGetValue("UserRotation", out parameterValue))
            {
                parameterValue = 0;
            }

            object sourceRotation;
            if (!settings.ProcessingParameters.TryGetValue("LoadRotation", out sourceRotation))
            {
                sourceRotation = 0;
            }

            // Missing parameters count as 0, and values go through Convert.ToInt32. Example:
            // UserRotation 1 and LoadRotation 3 give (1 - 3 + 4) % 4 = 2; adding 4 keeps the
            // result non-negative as long as the difference is at least -4.
            short rotation =
                (short)((Convert.ToInt32(parameterValue) - Convert.ToInt32(sourceRotation) + 4) % 4);
            Logger.Debug("Rotation : {0}", rotation);
            settings.ProcessingParameters["OutputRotation"] = rotation;
        }

        /// <summary>
        /// Both agent handlers turn an engine exception into a recorded error plus a cancellation
        /// of the current run.
        /// </summary>
        private void AgentTargetPrepared(
            string targetName,
            uint scale,
            IImage image,
            IDictionary<string, object> correctionSettings,
            EngineException exception)
        {
            Log.Helper.DopCor().Debug("Target '{0}' at scale '{1}' did prepare", targetName, scale);
            if (exception != null)
            {
                this.processInfo.AppendError(exception);
                this.processInfo.Cancel();
            }
        }

        private void AgentTargetProcessed(
            string name,
            uint scale,
            IRegion region,
            IImage image,
            IDictionary<string, object> correctionSettings,
            EngineException exception)
        {
            Log.Helper.DopCor().Debug(
                "Target '{0}' at scale '{1}' for region '{2}' did process", name, scale, region.ToString());
            if (exception != null)
            {
                this.processInfo.AppendError(exception);
                this.processInfo.Cancel();
            }
        }

        // Create application recovery for windows vista and higher
        private void RegisterApplicationRecovery()
        {
            // The unhandled-exception hook is attached on every platform; only the recovery
            // registration below needs Vista or later.
            AppDomain.CurrentDomain.UnhandledException += this.UnhandledException;

            if (!CoreHelpers.RunningOnVista)
            {
                return;
            }

            var rdata = new RecoveryData(this.HandleApplicationRecovery, null);
            // 5000 is the ping interval in milliseconds given to the recovery API.
            var rsettings = new RecoverySettings(rdata, 5000);
            ApplicationRestartRecoveryManager.RegisterForApplicationRecovery(rsettings);
        }

        // Handle window vista recovery
        private int HandleApplicationRecovery(object state)
        {
            try
            {
                // Recovery must keep reporting progress within the ping interval, so the timer
                // calls ApplicationRecoveryInProgress every second while ReportFatalError runs,
                // well inside the 5000 ms registered above.
                ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress();
                var recoveryTimer = new Timer(1000);
                recoveryTimer.AutoReset = true;
                recoveryTimer.Elapsed += (s, e) =>
                                             {
                                                 ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress();
                                             };
                recoveryTimer.Start();
                this.ReportFatalError();
                recoveryTimer.Stop();
            }
            finally
            {
                // call this to prevent windows from displaying a dialog that the app stopped working.
                ApplicationRestartRecoveryManager.ApplicationRecoveryFinished(true);
            }

            return 0;
        }

        [HandleProcessCorruptedStateExceptions]
        private void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The as-cast yields null when ExceptionObject is not an Exception.
            var exception = e.ExceptionObject as Exception;

            // With a debugger attached the exception is rethrown from the handler, and nothing is
            // logged or recorded.
            if (Debugger.IsAttached)
            {
                throw exception;
            }

            Log.Helper.DopCor().Fatal(exception, "UnhandledException");
            
            // Recorded on the latest run's processInfo, whether or not a run is still active.
            if (this.processInfo != null)
            {
                this.processInfo.AppendError(exception);
            }
        }

        #endregion
    }
}
