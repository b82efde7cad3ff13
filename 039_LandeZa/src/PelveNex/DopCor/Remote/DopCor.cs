/*
 * Hosts the DopCor engine as a WCF service on a named pipe and keeps the server process alive
 * until a client disconnects or an idle delay runs out. Start hosts the service and blocks on a
 * shared event. Each client session gets its own instance, whose constructor wires that event to
 * the channel and stops the idle timer. InitProcessInfo hosts the status object at a fresh GUID
 * address and captures the callback channel, which then carries the start, finish and fatal error
 * notifications.
 */
using System;
using System.Threading;
using LandeZa.OpticsPro.DopCommon.WCF;
using PelveNex.Logger.Extension;
using PelveNex.DopCor.Interfaces;
using System.ServiceModel;
using System.Runtime.Serialization;
using PelveNex.DopCor.Base;
using PelveNex.DopCor.CmdLineOptions;

namespace PelveNex.DopCor.Remote
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Reentrant, IncludeExceptionDetailInFaults = true)]
    [DataContract(IsReference = true)]
    class DopCor : DopCor<ProcessInfo>
    {
        internal static readonly string BaseAddress = "net.pipe://localhost/DopCor/";
        private static readonly ManualResetEvent FinishedEvent = new ManualResetEvent(false);
        private static Timer shutdownTimer;
        private static bool crashOnStartup;
        private IDopCorCallbacks callbacks;
        private string relativeUri;

        public DopCor()
        {
            // Closing the session channel sets the shared event, which releases the wait in Start
            // so the server can exit.
            OperationContext.Current.Channel.Closed += (s, e) =>
                {
                    Log.Helper.DopCor().Debug("Client disconnected");
                    FinishedEvent.Set();
                };

            // A connecting client cancels the idle shutdown armed in Start.
            if (shutdownTimer != null)
                shutdownTimer.Dispose();
        }

        public static bool Start(CmdLineOptionsServer cmdLineOptions)
        {
            Log.Helper.DopCor().Info("Start DopCor server");
            crashOnStartup = cmdLineOptions.CrashOnStartup;

            try
            {
                StartServer(cmdLineOptions);

                Log.Helper.DopCor().Debug("Init autoshutdown delay: {0}s", cmdLineOptions.AutoShutdownDelay);
                // The delay is given in seconds and converted to milliseconds, so 30 gives 30000;
                // the infinite period makes the timer fire only once.
                shutdownTimer = new Timer(data => FinishedEvent.Set(), null, cmdLineOptions.AutoShutdownDelay * 1000, Timeout.Infinite);
                FinishedEvent.WaitOne();
                return true;
            }
            catch (Exception ex)
            {
                Log.Helper.DopCor().Error(ex, "Unable to initialize WCF server");
                return false;
            }
        }

        internal static ServiceHost StartServer(CmdLineOptionsServer cmdLineOptions)
        {
            return Helpers.CreateServer<DopCor, IDopCor>(BaseAddress, cmdLineOptions.Port.ToString(), cmdLineOptions.AutoShutdownDelay);
        }

        protected override ProcessInfo InitProcessInfo()
        {
            var processInfo = base.InitProcessInfo();
            relativeUri = Guid.NewGuid().ToString();
            Helpers.CreateServer<ProcessInfo, IProcessInfo>(BaseAddress, relativeUri, processInfo);
            // This needs a current operation context, so it runs inside a client call; the
            // captured channel serves every later notification for this session.
            callbacks = OperationContext.Current.GetCallbackChannel<IDopCorCallbacks>();
            processInfo.AssignCallbacks(callbacks);
            if (crashOnStartup)
                HandleAutoCrash();
            return processInfo;
        }

        protected override void RaiseProcessStarted(IProcessInfo processInfo)
        {
            Log.Helper.DopCor().Debug("RaiseProcessStarted");
            // The client appends this GUID to BaseAddress to open its own channel to the status
            // object.
            callbacks.OnProcessStarted(relativeUri);
        }

        protected override void RaiseProcessFinished(IProcessInfo processInfo)
        {
            Log.Helper.DopCor().Debug("RaiseProcessFinished");
            callbacks.OnProcessFinished(relativeUri);
        }

        protected override void ReportFatalError()
        {
            base.ReportFatalError();
            // callbacks is assigned only in InitProcessInfo, so a fatal error reported before then
            // skips the client notification.
            if (callbacks != null)
                callbacks.OnFatalError();
        }

        private void HandleAutoCrash()
        {
            Logger.Info("Entering Autocrash...");
            ReportFatalError();
        }
    }
}
