/*
 * Hosts DopCor as a per-session WCF service on a named pipe and keeps the server process alive
 * until a client session closes or an idle timeout fires. Start opens the host, arms a one-shot
 * shutdown timer and blocks on FinishedEvent. Each session's constructor disposes that timer and
 * sets the event when its channel closes. Each Process call publishes its ProcessInfo as a
 * separate WCF service under a new GUID, then reports start, finish and fatal errors to the client
 * through its callback channel using that GUID.
 */
using System.Threading;
using System.ServiceModel;
using PelveNex.DopCor.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.DopCor.CmdLineOptions;
using LandeZa.OpticsPro.DopCommon.WCF;
using System.Runtime.Serialization;

namespace PelveNex.DopCor.Remote
{
    using Helpers = LandeZa.OpticsPro.DopCommon.WCF.Helpers;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Reentrant, IncludeExceptionDetailInFaults = true)]
    [DataContract(IsReference = true)]
    class DopCor : Base.DopCor<ProcessInfo>
    {
        internal static readonly string BaseAddress = "net.pipe://localhost/DopCor/";

        /// <summary>
        /// Event when process has been finished
        /// </summary>
        static readonly ManualResetEvent FinishedEvent = new ManualResetEvent(false);

        /// <summary>
        /// A forced watchdog executed after a period of inactivity
        /// </summary>
        static Timer shutdownTimer;

        /// <summary>
        /// should we crash
        /// </summary>
        static bool crashOnStartup;

        /// <summary>
        /// Initialize a new instance of the <see cref="DopCor"/> class.
        /// </summary>
        public DopCor()
        {
            // The constructor runs inside a WCF call, so OperationContext.Current is set. Closing
            // this client's channel ends the whole server, not only the session.
            OperationContext.Current.Channel.Closed += (s, e) =>
            {
                Log.Helper.DopCor().Debug("Client disconnected");
                // Terminate DopCor
                FinishedEvent.Set();
            };

            //Reset timer because there is a working thread running
            if (shutdownTimer != null)
                shutdownTimer.Dispose();
        }

        public static bool Start(CmdLineOptionsServer cmdLineOptions)
        {
            Log.Helper.DopCor().Info("Start DopCor server");

            // Kept in a static field because WCF creates the service instances, not this method;
            // InitProcessInfo reads it.
            crashOnStartup = cmdLineOptions.CrashOnStartup;

            try
            {
                StartServer(cmdLineOptions);

                // The delay is given in seconds and converted to milliseconds for a timer that
                // fires once, since its period is Infinite. A delay of 30 sets the event after
                // 30000 ms unless a session disposes the timer first.
                Log.Helper.DopCor().Debug("Init autoshutdown delay: {0}s", cmdLineOptions.AutoShutdownDelay);

                //If no one pop up then close the session
                shutdownTimer = new Timer((data) => 
                {
                    // Terminate DopCor
                    FinishedEvent.Set();
                }, null, cmdLineOptions.AutoShutdownDelay * 1000, Timeout.Infinite);

                // Blocks the calling thread until the timer fires or a client disconnects, after
                // which Start returns true.
                FinishedEvent.WaitOne();

                return true;
            }
            catch (System.Exception e)
            {
                Log.Helper.DopCor().Error(e, "Unable to initialize WCF server");
                return false;
            }
        }

        internal static System.ServiceModel.ServiceHost StartServer(CmdLineOptionsServer cmdLineOptions)
        {
            return Helpers.CreateServer<DopCor, Interfaces.IDopCor>(BaseAddress, cmdLineOptions.Port.ToString(), cmdLineOptions.AutoShutdownDelay);
        }

        protected override ProcessInfo InitProcessInfo()
        {
            var pi = base.InitProcessInfo();

            // A new GUID per process gives each ProcessInfo its own address under BaseAddress. The
            // same string identifies it in the started and finished callbacks.
            relativeUri = System.Guid.NewGuid().ToString();
            Helpers.CreateServer<ProcessInfo, IProcessInfo>(BaseAddress, relativeUri, pi, 0);

            // Needs an active operation context with a duplex callback channel, which holds
            // because Process calls this during a client call.
            callbacks = OperationContext.Current.GetCallbackChannel<IDopCorCallbacks>();
            pi.AssignCallbacks(callbacks);

            // With the crash-on-startup option, each new process reports a fatal error to the log
            // and to the client before it is returned.
            if (crashOnStartup)
                HandleAutoCrash();

            return pi;
        }

        private void HandleAutoCrash()
        {
            Logger.Info("Entering Autocrash...");
            ReportFatalError();
        }

        protected override void RaiseProcessStarted(IProcessInfo processInfo)
        {
            Log.Helper.DopCor().Debug("RaiseProcessStarted");
            // Replaces the base event raising: the client receives the address of the process info
            // instead of the object, and the base events are not raised.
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

            // Callbacks stay null until the first Process call in this session, so no client is
            // notified before then.
            if (callbacks != null)
                callbacks.OnFatalError();
        }

        IDopCorCallbacks callbacks;
        string relativeUri;
    }
}
