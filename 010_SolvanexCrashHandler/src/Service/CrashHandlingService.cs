/*
 * Catches unhandled failures of the process and turns each into a crash report. InitService hooks
 * WPF dispatcher, AppDomain and unobserved task exceptions, plus Windows application recovery for
 * native crashes. Every route goes through HandleOpticsProCrash, which uses a lock so that only
 * the first crash is handled. HandleCrash tracks the exception and builds a report. It sends an
 * abnormal-termination event and shows the dialog, uploading to the collect-dump web service when
 * the user agrees and otherwise saving the zip. It then updates counters, raises CrashOccurred
 * and, by default, kills the crashed process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Solvanex.Analytics.Interfaces;
using Solvanex.CrashHandler.Interfaces;
using Solvanex.CrashHandler.Properties;
using Solvanex.CrashHandler.Report;
using Solvanex.CrashHandler.View;
using Solvanex.CrashHandler.Viewmodel;
using Solvanex.CrashHandler.WSCollectDump;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using Microsoft.WindowsAPICodePack.ApplicationServices;
using PostSharp.Patterns.Contracts;
using Process = System.Diagnostics.Process;

namespace Solvanex.CrashHandler.Service
{
    [ServiceInitOrder(1)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CrashHandlingService : ICrashHandlingService
    {
        private readonly ICrashReportFactory crashReportFactory;
        private readonly IAnalyticsService analyticsService;
        private readonly IUserIdModule userIdModule;
        private readonly IApplicationPaths applicationPaths;
        private readonly Lazy<IStatisticPusherService> statisticPusherService;
        private readonly Application application;
        /// <summary>
        /// Set once under locker by the first crash and never reset, so later crashes in the same
        /// process are only logged.
        /// </summary>
        private bool hasOpticsProCrashed = false;
        private readonly object locker = new object();
        private readonly IDopCrashStatsCollector crashStatsCollector;

        /// <summary>
        /// Number of saved reports in the crash report folder at which SaveReport deletes the
        /// oldest one.
        /// </summary>
        private const int MaxNumberOfCrashReports = 10;

        [ImportingConstructor]
        public CrashHandlingService(ICrashReportFactory crashReportFactory, IAnalyticsService analyticsService, IUserIdModule userIdModule, IApplicationPaths applicationPaths, IDopCrashStatsCollector crashStatsCollector, Lazy<IStatisticPusherService> statisticPusherService)
            : this(crashReportFactory, analyticsService, userIdModule, applicationPaths, crashStatsCollector, statisticPusherService, Application.Current)
        {
        }

        /// <summary>
        /// KillAfterCrash and DisplayDialog default to true; the public constructor binds the
        /// current WPF application, while this one takes it as an argument.
        /// </summary>
        internal CrashHandlingService([NotNull] ICrashReportFactory crashReportFactory, [NotNull] IAnalyticsService analyticsService, [NotNull] IUserIdModule userIdModule, [NotNull] IApplicationPaths applicationPaths, [NotNull] IDopCrashStatsCollector crashStatsCollector, [NotNull] Lazy<IStatisticPusherService> statisticPusherService, [NotNull] Application application)
        {
            KillAfterCrash = true;
            DisplayDialog = true;
            this.crashReportFactory = crashReportFactory;
            this.analyticsService = analyticsService;
            this.userIdModule = userIdModule;
            this.applicationPaths = applicationPaths;
            this.crashStatsCollector = crashStatsCollector;
            this.statisticPusherService = statisticPusherService;
            this.application = application;
        }

        /// <summary>
        /// Raised after a crash has been reported and counted, before the finally block that may
        /// kill the process.
        /// </summary>
        public event Action<Process, Exception> CrashOccurred;

        public int OpticsProCrashCount
        {
            get { return crashStatsCollector.OpticsProCrashCount; }
        }

        public int DopCorCrashCount
        {
            get { return crashStatsCollector.DopCorCrashCount; }
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {

        }

        /// <summary>
        /// Must run for any crash to be caught; it then logs the configured web service address and
        /// the user id used as crash report code.
        /// </summary>
        public void InitService()
        {
            RegisterCrashHandling();
            OpticsProLogExtension.CrashHandler(Log.Helper).Info("Starting crash handling service using server '{0}'", Settings.Default.Dop_CrashHandler_WSCollectDump_WSCollectDump);
            OpticsProLogExtension.CrashHandler(Log.Helper).Info("Crash report code: {0}", userIdModule.UserId);
        }

        public bool KillAfterCrash { get; set; }
        public bool DisplayDialog { get; set; }

        /// <summary>
        /// Handles a crash of the given process, which need not be the current one. Reporting
        /// errors are logged, not thrown. The finally block kills the process whenever
        /// KillAfterCrash is set and it is still running, even if reporting failed.
        /// </summary>
        public void HandleCrash(Process process, Exception exception)
        {
            OpticsProLogExtension.CrashHandler(Log.Helper).Error(exception, "{0} Main Error.", process.ProcessName);
            try
            {
                analyticsService.TrackException(exception);

                using (var crashReport = crashReportFactory.CreateCrashReport(GetZipFilename(), new CrashInfo(process, exception)))
                {
                    // The pattern comes from the report's unwrapped root exception, while the
                    // stack is the raw exception's own.
                    SendCrashTermination(process, crashReport.ExceptionPattern, exception.StackTrace);

                    OpticsProLogExtension.CrashHandler(Log.Helper).Info("Show Crash window: {0}", DisplayDialog);
                    // Short-circuiting decides the outcome. With the dialog off, or when the user
                    // does not confirm, SendReport is never called and the zip is saved to disk.
                    // After confirmation, the report is uploaded and saved only if the upload
                    // fails.
                    if (!(DisplayDialog && ShowCrashReport(crashReport)) || !SendReport(crashReport))
                        SaveReport(crashReport);
                }

                // These steps run only when reporting above did not throw.
                statisticPusherService.Value.ApplicationProperlyClosed();

                crashStatsCollector.IncrementCrashCounters(process);

                RaiseCrashOccurred(process, exception);
            }
            catch (Exception e)
            {
                OpticsProLogExtension.CrashHandler(Log.Helper).Error(e, "An error occured while reporting the crash.");
            }
            finally
            {
                if (KillAfterCrash && !process.HasExited)
                    process.Kill();
            }
        }

        /// <summary>
        /// Sends the same analytics event as a crash, with Hangout as the reason and no exception
        /// data.
        /// </summary>
        public void SendHangoutTermination()
        {
            analyticsService.TrackValues("Abnormal termination", new Dictionary<string, object>
            {
                {"Reason","Hangout"}
            });
        }

        /// <summary>
        /// Reports the reason as the enum value's description text, together with the exception
        /// pattern and stack.
        /// </summary>
        public void SendCrashTermination(AbnormalTerminationProcess value, string exceptionPattern, string exceptionStack)
        {
            analyticsService.TrackValues("Abnormal termination", new Dictionary<string, object>
            {
                {"Reason", Analytics.Converters.EnumDescriptionConverter.ConvertValue(value, null)},
                {"ExceptionPattern", exceptionPattern},
                {"ExceptionStack",exceptionStack}
            });
        }

        internal void RegisterCrashHandling()
        {
            RegisterEvents();
            RegisterApplicationRecovery();
        }

        /// <summary>
        /// Copies the delegate first, so a handler removed on another thread between the check and
        /// the call cannot leave a null.
        /// </summary>
        private void RaiseCrashOccurred(Process process, Exception exception)
        {
            var eventHandler = CrashOccurred;
            if (eventHandler != null)
            {
                eventHandler(process, exception);
            }
        }

        /// <summary>
        /// Three managed routes: UI-thread exceptions, exceptions on any thread that reach the
        /// AppDomain, and faulted tasks whose exceptions were never observed.
        /// </summary>
        private void RegisterEvents()
        {
            application.DispatcherUnhandledException += OnDispatcherUnhandledException;
            System.AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        private void RegisterApplicationRecovery()
        {
            OpticsProLogExtension.CrashHandler(Log.Helper).Info("Register for application recovery");
            // Windows calls PerformRecovery after a native crash; 5000 is the ping interval in
            // milliseconds within which the callback must report progress.
            var recoverySettings = new RecoverySettings(new RecoveryData(PerformRecovery, null), 5000);
            ApplicationRestartRecoveryManager.RegisterForApplicationRecovery(recoverySettings);
        }

        private void HandleOpticsProCrash(Exception exception)
        {
            // The lock serializes crashes arriving from several threads; a second thread waits
            // until the first report is finished and then only logs.
            lock (locker)
            {
                if (!hasOpticsProCrashed)
                {
                    hasOpticsProCrashed = true;
                    HandleCrash(Process.GetCurrentProcess(), exception);
                }
                else
                {
                    OpticsProLogExtension.CrashHandler(Log.Helper).Debug("The crash has alredy been handled.");
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            OpticsProLogExtension.CrashHandler(Log.Helper).Debug(e.Exception, "A dispatcher unhandled exception has occurred.");
            // With a debugger attached nothing is handled here, so the exception reaches the
            // debugger as usual.
            if (!Debugger.IsAttached)
            {
                HandleOpticsProCrash(e.Exception);
                // if we do not terminate the process ourselves, we want to be signal this error as handled
                e.Handled = true;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            OpticsProLogExtension.CrashHandler(Log.Helper).Debug(e.ExceptionObject as Exception, "An unhandled exception has occurred.");
            if (!Debugger.IsAttached)
            {
                // ExceptionObject need not be an Exception; the cast then passes null on.
                HandleOpticsProCrash(e.ExceptionObject as Exception);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            OpticsProLogExtension.CrashHandler(Log.Helper).Debug(e.Exception, "An unobserved task exception has occurred.");
            if (!Debugger.IsAttached)
            {
                // Marked observed before reporting so the runtime's unobserved-exception policy
                // does not escalate it.
                e.SetObserved();
                HandleOpticsProCrash(e.Exception);
            }
        }

        /// <summary>
        /// Runs on the Windows recovery path. Progress must be pinged within the registered
        /// interval, so a timer pings every second while the report, possibly with its dialog, is
        /// produced. Recovery is always declared finished and errors are logged. The crash is
        /// passed on as a NativeException because no managed exception exists.
        /// </summary>
        private int PerformRecovery(object parameter)
        {
            OpticsProLogExtension.CrashHandler(Log.Helper).Info("Entering application recovery");
            try
            {
                ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress();

                var timer = new System.Timers.Timer(1000) { AutoReset = true };
                timer.Elapsed += (s, e) => ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress();
                timer.Start();
                HandleOpticsProCrash(new NativeException("Unhandled native exception"));
                timer.Stop();

                OpticsProLogExtension.CrashHandler(Log.Helper).Info("Application recovery finished");
            }
            catch (Exception e)
            {
                OpticsProLogExtension.CrashHandler(Log.Helper).Error(e);
            }
            finally
            {
                ApplicationRestartRecoveryManager.ApplicationRecoveryFinished(true);
            }

            return 0;
        }

        private bool ShowCrashReport(ICrashReport report)
        {
            // Dispatcher.Invoke runs the dialog on the UI thread and blocks until it closes, since
            // crash events may arrive on other threads. Only an explicit true from ShowDialog
            // counts as confirmation; null or false mean no.
            bool? result = false;
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    var viewModel = new CrashReportViewModel(report, userIdModule);

                    var dialog = new CrashReportDialog(viewModel);
                    var current = Application.Current?.MainWindow;
                    // The main window becomes owner only when it is loaded and laid out; otherwise
                    // the dialog centres on screen.
                    if (current != null && current.IsArrangeValid && current.IsLoaded)
                        dialog.Owner = current;
                    else
                        dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    result = dialog.ShowDialog();
                });

            return result == true;
        }

        private bool SendReport(ICrashReport report)
        {
            var success = false;
            var response = string.Empty;
            var sizeInKo = 0;
            try
            {
                var binaryReport = report.GetBinaryReport();
                // Integer division, so a 5,000-byte report logs as 4 kb.
                sizeInKo = binaryReport.Length / 1024;
                var webService = new WSCollectDump.WSCollectDump();
                // Success requires NoError from the service; any exception, including one caused
                // by a null report, counts as failure, and the outcome is logged either way.
                success = (webService.ReportCrash(report.Platform, report.ProductName, report.ProductVersion, binaryReport, out response) == ErrorType.NoError);
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                OpticsProLogExtension.CrashHandler(Log.Helper).Info("Sending crash report sent to webservice: {0} kb ... {1}", sizeInKo, success ? String.Format("Success({0})", response) : "Failed");
            }
            return success;
        }

        private string GetZipFilename()
        {
            // A new GUID per report keeps file names from colliding.
            return Path.Combine(applicationPaths.CrashReportPath, string.Format("{0}.zip", Guid.NewGuid()));
        }

        private void SaveReport(ICrashReport report)
        {
            // Pruning runs only when TryCreateDirectory returns false, and it removes at most the
            // single oldest file by creation time: with 10 files present, one is deleted before
            // the new report makes 10 again.
            if (!DirectoryHelper.Instance.TryCreateDirectory(applicationPaths.CrashReportPath))
            {
                var currentCrashReportsCount = Directory.GetFiles(applicationPaths.CrashReportPath).Length;
                if (currentCrashReportsCount >= MaxNumberOfCrashReports)
                    File.Delete(Directory.GetFiles(applicationPaths.CrashReportPath).OrderBy(File.GetCreationTime).First());
            }
            report.Save();
            OpticsProLogExtension.CrashHandler(Log.Helper).Info("Crash report saved to disk: {0}", report.ReportFileName);
        }

        private void SendCrashTermination(Process process, string exceptionPattern, string exceptionStack)
        {
            // A crash of the current process is classed as one kind of termination, and a crash of
            // any other process as the other.
            AbnormalTerminationProcess value = (process.Id == Process.GetCurrentProcess().Id) ? AbnormalTerminationProcess.OpticsProCrash : AbnormalTerminationProcess.DopCorCrash;
            SendCrashTermination(value, exceptionPattern, exceptionStack);
        }
    }
}
