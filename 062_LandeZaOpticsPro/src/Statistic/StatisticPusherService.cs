/*
 * Gathers product, application and system statistics and pushes them to the statistics web service
 * on a background worker, with at most one run at a time. InitService creates the stats
 * collectors, checks whether the previous session closed properly, and hooks the profile manager
 * so that the end of module loading calls CollectAndSendStatisticsIfNeeded. That method consults
 * the data-collection settings to choose a full push, a one-time empty push or nothing. A shared
 * lock and the worker field keep a second request from starting while one runs. CloseService and
 * ApplicationProperlyClosed mark the session as properly closed for the next launch to check.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Statistic.Collector;
using LandeZa.OpticsPro.WSStatistics;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;
using PelveNex.SystemInfos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using PostSharp.Extensibility;
using PostSharp.Patterns.Model;

namespace LandeZa.OpticsPro.Statistic
{
    [PelveNex.Extensibility.Attributes.ServiceInitOrder(2000)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [HasInheritedAttribute]
    [NotifyPropertyChanged]
    internal class StatisticPusherService : IStatisticPusherService
    {
        #region Fields

        /// <summary>
        /// Resolved only in InitService, when the load-state event is hooked.
        /// </summary>
        private readonly Lazy<IProfilesManager> profilesManager;

        private readonly ActivationStatsCollector activationStatsCollector;

        private readonly IDataCollectionSettings dataCollectionSettings;

        private readonly ICrashHandlingService crashHandlingService;

        /// <summary>
        /// Static, so every instance guards the worker field with the same lock; both the start
        /// check and the completion handler take it.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Both collectors are created in InitService only while the crash counter is enabled, and
        /// the collection methods read them from the worker thread.
        /// </summary>
        private DBStatsCollector dbStatsCollector;

        private DOPStatsCollector dopStatsCollector;

        /// <summary>
        /// Non-null exactly while a push runs: it is set when a worker starts and cleared under the
        /// lock when it completes, which is how overlapping requests are detected.
        /// </summary>
        private BackgroundWorker collectAndSendStatisticsWorker;

        private bool enableCrashesCounter;

        /// <summary>
        /// Set by the first read of EnableCrashesCounter; from then on the setter refuses changes.
        /// </summary>
        private bool enableCrashesCounterUsed;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public StatisticPusherService(Lazy<IProfilesManager> profilesManager, ActivationStatsCollector activationStatsCollector, IDataCollectionSettings dataCollectionSettings,
                                      ICrashHandlingService crashHandlingService)
        {
            if (profilesManager == null)
            {
                throw new ArgumentNullException("profilesManager");
            }

            if (activationStatsCollector == null)
            {
                throw new ArgumentNullException("activationStatsCollector");
            }

            if (dataCollectionSettings == null)
            {
                throw new ArgumentNullException("dataCollectionSettings");
            }

            if (crashHandlingService == null)
            {
                throw new ArgumentNullException("crashHandlingService");
            }

            this.profilesManager = profilesManager;

            this.activationStatsCollector = activationStatsCollector;

            this.dataCollectionSettings = dataCollectionSettings;

            this.crashHandlingService = crashHandlingService;

            this.EnableCrashesCounter = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Write-once-before-use flag: the constructor sets it to true, and it can change only
        /// until something reads it. For example, InitService reads it, so any assignment after
        /// InitService throws.
        /// </summary>
        public bool EnableCrashesCounter
        {
            get
            {
                // Even a read that only inspects the value marks it as used.
                enableCrashesCounterUsed = true;
                return enableCrashesCounter;
            }

            set
            {
                if (enableCrashesCounterUsed)
                {
                    throw new Exception("Value can't be changed once used");
                }

                enableCrashesCounter = value;
            }
        }

        #endregion

        #region IService methods

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Records a proper shutdown so the next InitService does not report this session as a
            // hang.
            if (EnableCrashesCounter)
            {
                dopStatsCollector.DOPProperlyClosed = true;
            }
        }

        public void InitService()
        {
            Log.Helper.WsStatistics().Info("Starting statistics service using server '{0}'", LandeZa.OpticsPro.Properties.Settings.Default.WSStatisticsUrl);

            if (this.EnableCrashesCounter)
            {
                // Once modules finish loading, CafLoadingEnded starts a push.
                profilesManager.Value.LoadCafStateChanged += CafLoadingEnded;

                dbStatsCollector = new DBStatsCollector();
                // The new collector reports DOPProperlyClosed as the previous session left it, so
                // the flag must be checked here before it is reset below.
                dopStatsCollector = new DOPStatsCollector();

                // False means the last session never reached CloseService or
                // ApplicationProperlyClosed, which is reported as an abnormal termination.
                if (!dopStatsCollector.DOPProperlyClosed)
                {
                    crashHandlingService.SendHangoutTermination();
                }

                dopStatsCollector.UpdateDOPHangCount();
                // Set to false for the running session; only a proper close sets it back to true,
                // so a crash or kill leaves it false for the next launch to find.
                dopStatsCollector.DOPProperlyClosed = false;
                dopStatsCollector.IncrementDOPLaunchCount();
            }
        }

        #endregion

        #region IStatisticPusherService methods

        public void CollectAndSendStatisticsIfNeeded()
        {
            // The completion handler takes the same lock, so checking and setting the worker field
            // cannot interleave with its reset.
            lock (locker)
            {
                // A non-null worker means a push is still running, and the new request is dropped
                // rather than queued.
                if (collectAndSendStatisticsWorker == null)
                {
                    // Collection runs when the user authorized it or when it is forced by invalid
                    // assemblies.
                    if (dataCollectionSettings.CanCollect)
                    {
                        Log.Helper.WsStatistics().Info("Stats pusher : collecting infos (force = {0})", dataCollectionSettings.IsCollectForced);

                        StartCollectAndSendStatistics(DoCollectAndSendStatistics);
                    }
                    else
                    {
                        Log.Helper.WsStatistics().Info("Stats pusher is disabled");
                        // When collection is not allowed, a pending flag in the settings can still
                        // request a single push with product info but empty OpticsPro and system
                        // sections.
                        if (LandeZa.OpticsPro.Properties.Settings.Default.EmptyFeedbackPushRequired)
                        {
                            Log.Helper.WsStatistics().Info("Stats pusher : Sending empty stats");

                            StartCollectAndSendStatistics(DoCollectAndSendEmptyStatistics);

                            // The flag is cleared and saved as soon as the worker starts, so the
                            // empty push is attempted once whatever the outcome of the send.
                            LandeZa.OpticsPro.Properties.Settings.Default.EmptyFeedbackPushRequired = false;
                            LandeZa.OpticsPro.Properties.Settings.Default.Save();
                        }
                    }
                }
                else
                {
                    Log.Helper.WsStatistics().Info("Stats pusher : sending stats aborted, already sending");
                }
            }
        }

        public void ApplicationProperlyClosed()
        {
            if (this.EnableCrashesCounter)
            {
                this.dopStatsCollector.DOPProperlyClosed = true;
            }
        }

        #endregion IStatisticPusherService methods

        #region Event methods

        private void CafLoadingEnded(LoadCafState state, object sender)
        {
            // Other load states are ignored; only the end of adding modules triggers a push.
            if (state == LoadCafState.AddingCafsEnded)
            {
                this.CollectAndSendStatisticsIfNeeded();
            }
        }

        #endregion

        #region Action methods

        private void StartCollectAndSendStatistics(DoWorkEventHandler handler)
        {
            // Each run gets a fresh worker, because the completion handler nulls the field once
            // the previous run ends.
            collectAndSendStatisticsWorker = new BackgroundWorker {WorkerReportsProgress = false, WorkerSupportsCancellation = false};
            collectAndSendStatisticsWorker.DoWork += handler;
            // RunWorkerCompleted fires whether or not DoWork threw, so the worker slot is freed
            // even when a Collect method rethrows; the exception is carried in the completion
            // arguments.
            collectAndSendStatisticsWorker.RunWorkerCompleted += DoCollectAndSendStatisticsCompleted;
            collectAndSendStatisticsWorker.RunWorkerAsync();
        }

        private void DoCollectAndSendStatistics(object sender, DoWorkEventArgs e)
        {
            // Arguments are evaluated left to right, so product, OpticsPro and then system info
            // are gathered; if any of them throws, nothing is sent.
            this.SendStatistics(this.CollectProductInfo(), this.CollectOpticsProInfo(), this.CollectSystemInfo());
        }

        private void DoCollectAndSendEmptyStatistics(object sender, DoWorkEventArgs e)
        {
            var productInfo = this.CollectProductInfo();

            // Consent is re-read at work time; without it, the activation digits are blanked so
            // only the remaining product fields go out.
            if (!LandeZa.OpticsPro.Properties.Settings.Default.AuthorizeToCollectData)
            {
                productInfo.LANDEZA_Product_Activation = string.Empty;
            }

            this.SendStatistics(productInfo, new OpticsProInfo(), new SystemInfo());
        }

        private void DoCollectAndSendStatisticsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (locker)
            {
                // Clearing the field under the shared lock lets the next
                // CollectAndSendStatisticsIfNeeded start a new run.
                collectAndSendStatisticsWorker = null;
            }
        }

        private ProductInfo CollectProductInfo()
        {
            Log.Helper.WsStatistics().Info("Stats pusher : collecting product info");

            try
            {
                var productInfo = new ProductInfo
                    {
                        revision = 2,
                        LANDEZA_Product_Name = dopStatsCollector.ProductName,
                        LANDEZA_Product_Version = dopStatsCollector.ProductVersion,
                        LANDEZA_Feedback_Enabled = LandeZa.OpticsPro.Properties.Settings.Default.AuthorizeToCollectData,
                        LANDEZA_Product_Activation = activationStatsCollector.DOPActivationKey4Digits
                    };

                return productInfo;
            }
            catch (Exception e)
            {
                // Each Collect method logs the message and stack trace and then rethrows, so a
                // failure in any section aborts the whole push.
                Log.Helper.WsStatistics().Error("Stats pusher : collecting product info FAILED ({0})", e.Message);
                Log.Helper.WsStatistics().Error("Stats pusher : stack trace = {0}", e.StackTrace);
                throw;
            }
        }

        private OpticsProInfo CollectOpticsProInfo()
        {
            Log.Helper.WsStatistics().Info("Stats pusher : collecting OpticsPro info");

            try
            {
                var crashHandlingService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<ICrashHandlingService>();

                var opticsProInfo = new OpticsProInfo
                    {
                        revision = 4,
                        DOP_Language = dopStatsCollector.DOPLanguage,
                        DOP_Module_List = dopStatsCollector.CAFIDsList.ToArray(),
                        DOP_RAW_Image_Count = dbStatsCollector.NbRAWImages,
                        DOP_RGB_Image_Count = dbStatsCollector.NbNonRAWImages,
                        DOP_RAW_Processed_Count = dbStatsCollector.NbProcessedRAW,
                        DOP_RGB_Processed_Count = dbStatsCollector.NbProcessedNonRAW,
                        DOP_Project_Count = dbStatsCollector.NbProjects,
                        DOP_Project_Size_Avg = dbStatsCollector.NbImagesPerProject,
                        DOP_Virtual_Copy_Count = dbStatsCollector.NbVirtualCopies,
                        DOP_Stack_Count = dbStatsCollector.NbStacks,
                        DOP_Image_Output_Avg = dbStatsCollector.NbOutputsPerImage,
                        DOP_LR_Launch_Count = dopStatsCollector.LRLaunchCount,
                        DOP_FP1_Activation = (int)this.activationStatsCollector.FPV1ActivationState,
                        DOP_FP2_Activation = (int)this.activationStatsCollector.FPV2ActivationState,
                        DOP_FP3_Activation = (int)this.activationStatsCollector.FPV3ActivationState,
                        DOP_FP4_Activation = (int)this.activationStatsCollector.FPV4ActivationState,
                        DOP_OldLighting = this.dopStatsCollector.PrefsUseLightingColorManagement62,
                        DOP_OldFP = this.dopStatsCollector.PrefsUseLegacyFilmpackColorHandling,
                        DOP_Launch_Count = this.dopStatsCollector.DOPLaunchCount,
                        DOP_Freeze_Count = this.dopStatsCollector.DOPHangCount,
                        DOP_Crash_Count = crashHandlingService.OpticsProCrashCount,
                        DOP_DopCorCrash_Count = crashHandlingService.DopCorCrashCount
                    };
                return opticsProInfo;
            }
            catch (Exception e)
            {
                Log.Helper.WsStatistics().Error("Stats pusher : collecting OpticsPro info FAILED ({0})", e.Message);
                Log.Helper.WsStatistics().Error("Stats pusher : stack trace = {0}", e.StackTrace);
                throw;
            }
        }

        private SystemInfo CollectSystemInfo()
        {
            Log.Helper.WsStatistics().Info("Stats pusher : collecting system info");

            try
            {
                var systemInfo = new SystemInfo();

                var memoryInfo = MemoryInfoCollector.GetMemoryInfo();
                var monitorInfos = MonitorInfoCollector.GetMonitorsInfo();
                var osInfo = OSInfoCollector.GetOSInfo();
                var processorsInfo = ProcessorInfoCollector.GetProcessorsInfo();
                var partialVideoCardInfos = VideoCardInfoCollector.GetVideoCardsInfo();

                systemInfo.revision = 1;
                systemInfo.SYS_Platform = "Win";
                systemInfo.SYS_Version = osInfo.name;
                systemInfo.SYS_Architecture = osInfo.architecture;
                systemInfo.SYS_Language = osInfo.language;
                systemInfo.SYS_Swap_Size = (int)(osInfo.virtualMemorySize / 1048576); // 1048576 = 1024 * 1024 (Mo)
                // Model and speed come from the first processor only; an empty processor list
                // makes this index throw, and the catch below logs and rethrows.
                systemInfo.SYS_CPU_Model = processorsInfo[0].name;
                systemInfo.SYS_CPU_Speed = processorsInfo[0].frequency / 1024f;
                // The total assumes identical processors: 2 processors whose first reports 4 cores
                // gives 8.
                systemInfo.SYS_CPU_Count = (int)(processorsInfo.Count * processorsInfo[0].nbCores);
                // Integer division truncates, so about 15.9 GiB of physical memory reports as 15.
                systemInfo.SYS_Memory_Size = (int)(memoryInfo.totalPhysicalSize / 1073741824); // 1073741824 = 1024 * 1024 * 1024 (Go)
                systemInfo.SYS_OpenCL_Available = EngineInitializer.Instance.EngineSettings.OpenClAvailable;

                var deviceInfos = EngineInitializer.Instance.EngineSettings.GetOpenCLDeviceInitInfos();
                var gpuInfos = new List<GPUInfo>();

                // Records whether any video card matched an OpenCL device; if none did, every
                // device is logged below so its names can be compared with the cards' in the log.
                var opencLDetailsOk = false;
                foreach (var videocard in partialVideoCardInfos)
                {
                    var gpuInfo = new GPUInfo();
                    var info = videocard;
                    // A card is paired with an OpenCL device whose name equals the card's
                    // processor string; the first such device wins, and no match yields null.
                    var openClInfo = deviceInfos.FirstOrDefault(o => o.DeviceName == info.processor);

                    gpuInfo.SYS_GPU_Model = videocard.name;
                    gpuInfo.SYS_GPU_Memory = (int)videocard.videoRAM;
                    if (openClInfo != null)
                    {
                        opencLDetailsOk = true;
                        // Keeps only the OpenCL version token: a platform version of "OpenCL 1.2
                        // CUDA 10.0" yields "OpenCL 1.2", and a string with no such token yields
                        // an empty string.
                        gpuInfo.SYS_GPU_OpenCL_Version = String.IsNullOrEmpty(openClInfo.PlatformVersion) ?
                            String.Empty
                            : Regex.Match(openClInfo.PlatformVersion, @"(OpenCL\s*\d+.\d+)", RegexOptions.IgnoreCase).Value;
                        gpuInfo.SYS_GPU_PerfRank = (int)openClInfo.Performance;
                    }
                    else
                    {
                        // Unmatched cards still appear in the list, with an empty OpenCL version
                        // and a rank of zero.
                        gpuInfo.SYS_GPU_OpenCL_Version = string.Empty;
                        gpuInfo.SYS_GPU_PerfRank = 0;
                        Log.Helper.SystemInfos().Warn("No OpenCL match found");
                        Log.Helper.SystemInfos().Warn("Video card: name={0} perf={1} processor={2} ram={3}",
                                                      videocard.name, videocard.performanceRank, videocard.processor, videocard.videoRAM);
                    }

                    gpuInfos.Add(gpuInfo);
                }

                if (!opencLDetailsOk)
                {
                    Log.Helper.SystemInfos().Info("No video card matched OpenCL details");
                    foreach (var openClInfo in deviceInfos)
                    {
                        Log.Helper.SystemInfos().Warn("Device: driver={0} name={1} vendor={2} perf={3} totalram={4} usedram={5} reservedram={6}, OpenCL version={7}, id: {8}",
                                openClInfo.DeviceDriver, openClInfo.DeviceName, openClInfo.DeviceVendor, openClInfo.Performance, openClInfo.TotalMemory,
                                openClInfo.UsedMemory, openClInfo.ReservedMemory, openClInfo.PlatformVersion, openClInfo.OpenCLId);
                    }
                }

                systemInfo.SYS_GPU_List = gpuInfos.ToArray();

                var displayInfos = new List<DisplayInfo>();
                // One entry is added per monitor, with width and height cast to int.
                foreach (var monitor in monitorInfos)
                {
                    var displayInfo = new DisplayInfo();
                    displayInfo.SYS_Display_Model = monitor.name;
                    displayInfo.SYS_Display_Width = (int)monitor.width;
                    displayInfo.SYS_Display_Height = (int)monitor.height;
                    displayInfo.SYS_Display_Resolution = monitor.resolution;

                    displayInfos.Add(displayInfo);
                }

                systemInfo.SYS_Display_List = displayInfos.ToArray();

                return systemInfo;
            }
            catch (Exception e)
            {
                Log.Helper.WsStatistics().Error("Stats pusher : collecting system info FAILED ({0})", e.Message);
                Log.Helper.WsStatistics().Error("Stats pusher : stack trace = {0}", e.StackTrace);
                throw;
            }
        }

        private void SendStatistics(ProductInfo productInfo, OpticsProInfo opticsProInfo, SystemInfo systemInfo)
        {
            Log.Helper.WsStatistics().Info("Stats pusher : sending stats");

            try
            {
                // A new web service proxy is created for each push, and the user id comes from the
                // module located at send time.
                var sent = new StatWebService();
                var userIdModule = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IUserIdModule>();

                var response = sent.SendOpticsProUserInfo(userIdModule.UserId, productInfo, systemInfo, opticsProInfo);
                // Any result other than NoError is logged as a failure and not retried.
                if (response != ErrorType.NoError)
                {
                    Log.Helper.WsStatistics().Info("Stats pusher : stats sent FAILED (result = {0})", response.ToString());
                }
                else
                {
                    Log.Helper.WsStatistics().Info("Stats pusher : stats sent OK");
                }
            }
            catch (Exception e)
            {
                // Send errors are logged and swallowed, so the worker completes normally and its
                // slot is freed.
                Log.Helper.WsStatistics().Error("Stats pusher : exception on sending stats ({0})", e.Message);
                Log.Helper.WsStatistics().Error("Stats pusher : stack trace = {0}", e.StackTrace);
            }
        }

        #endregion
    }
}
