using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.DopCor.Exceptions;
using PelveNex.DopCor.Interfaces;
using PelveNex.DopCor.Remote;
using PelveNex.DopCor.Remote.Exceptions;
using PelveNex.Extensibility;
using PelveNex.Logger.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Processing
{
    /// <summary>
    /// Unit of processing. Contains the process and the connection.
    /// </summary>
    internal class ProcessingUnit
    {
        #region Constants
        private const UInt16 ConnectionAttemptsMax  = 200;
        private const UInt16 DelayBetweenAttempts   = 200; // To wait the start of Dopcor before try the connexion, in msec
        private const UInt16 ShutdownGraceDelay     = 1000;
        private const UInt16 AutoShutdownDelay      = 1200; // Max Time before automatic close of the DopCor process
        #endregion

        #region Private fields
        private static readonly string  DopCorFilePath;

        // Instance
        private readonly UInt16         port;
        private readonly IDopCorInitOptions   options;

        // Connexion and process
        private IDopCor                       dopCor;
        private Process                 dopCorProcess;
        private Action<ProcessingUnit> processingUnitExited;
        private Action<ProcessingUnit> processingUnitStarted;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes the <see cref="ProcessingUnit"/> class.
        /// </summary>
        static ProcessingUnit()
        {
            DopCorFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "dopcor.exe");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingUnit"/> class.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="options">The options.</param>
        /// <exception cref="System.ArgumentNullException">options</exception>
        public ProcessingUnit(UInt16 port, IDopCorInitOptions options)
        {
            if (options == null) { throw new ArgumentNullException("options"); }

            this.port = port;
            this.options = options;
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when this processing item is exited.
        /// </summary>
        public event Action<ProcessingUnit> ProcessingUnitExited
        {
            add
            {
                // Lock-free add: the combined delegate is written only if the field still holds
                // the value read before, otherwise the loop retries with the newer value, so
                // concurrent subscribers are not lost.
                Action<ProcessingUnit> handler = processingUnitExited;
                Action<ProcessingUnit> assumed;
                do
                {
                    assumed = handler;
                    Action<ProcessingUnit> newHandler = (Action<ProcessingUnit>)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange(ref processingUnitExited, newHandler, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler
                // that was never added leaves the list unchanged.
                Action<ProcessingUnit> handler = processingUnitExited;
                Action<ProcessingUnit> assumed;
                do
                {
                    assumed = handler;
                    Action<ProcessingUnit> newHandler = (Action<ProcessingUnit>)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref processingUnitExited, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Occurs when this processing item is started.
        /// </summary>
        public event Action<ProcessingUnit> ProcessingUnitStarted
        {
            add
            {
                Action<ProcessingUnit> handler = processingUnitStarted;
                Action<ProcessingUnit> assumed;
                do
                {
                    assumed = handler;
                    Action<ProcessingUnit> newHandler = (Action<ProcessingUnit>)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange(ref processingUnitStarted, newHandler, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                Action<ProcessingUnit> handler = processingUnitStarted;
                Action<ProcessingUnit> assumed;
                do
                {
                    assumed = handler;
                    Action<ProcessingUnit> newHandler = (Action<ProcessingUnit>)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref processingUnitStarted, newHandler, assumed);
                }
                while (handler != assumed);
            }

        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>
        /// The options.
        /// </value>
        public IDopCorInitOptions Options
        {
            get { return options; }
        }

        /// <summary>
        /// Gets the DopCor instance.
        /// </summary>
        /// <value>
        /// The dop cor.
        /// </value>
        public IDopCor DopCor
        {
            get { return dopCor; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is started.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is started; otherwise, <c>false</c>.
        /// </value>
        public bool IsStarted
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is released.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is released; otherwise, <c>false</c>.
        /// </value>
        public bool IsReleased
        {
            get;
            set;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts processing for this unit.
        /// </summary>
        public bool Start()
        {
            // Start may be called again after Stop or after the process exits, since both reset
            // IsStarted.
            if (IsStarted) { throw new InvalidOperationException("Already started"); }

            if (!StartDopCor())
            {
                Log.Helper.Processing().Error("Unable to start DopCor process");
                return false;
            }

            // Each attempt builds a new client on the same port; a ConnexionOpenException means
            // the engine is not listening yet, so the loop waits DelayBetweenAttempts and tries
            // again, for at most 200 × 200 ms, about 40 seconds. A RemoteException ends the
            // attempts at once.
            for (int index = 0; index < ConnectionAttemptsMax; ++index)
            {
                try
                {
                    DopCorClient dopcor = new DopCorClient(port);
                    dopcor.FatalErrorReported += FatalErrorReported;
                    dopCor = dopcor;
                    bool ret = dopCor.Init(options);
                    Log.Helper.Processing().Debug("New DopCor instance on port '{0}' started", port);
                    // Priority is lowered only once the engine has answered Init; until then it
                    // runs AboveNormal, as set in StartDopCor, so that it starts up quickly.
                    dopCorProcess.PriorityClass = ProcessPriorityClass.BelowNormal;
                    IsStarted = true;
                    // IsStarted becomes true whenever the connection is made, even when Init
                    // returns false; the caller has to check the returned value.
                    return ret;
                }
                catch (ConnexionOpenException)
                {
                    // The process is not finish to start... to pass attempt 
                    Thread.Sleep(DelayBetweenAttempts);
                }
                catch (RemoteException e)
                {
                    Log.Helper.Processing().Warn(e, "dopcor.Init failed with RemoteException, retry");
                    Log.Helper.Processing().Debug(e, "Unexpected exception when trying to contact DopCor instance on port '{0}'", port);
                    break;
                }
            }

            Log.Helper.Processing().Debug("Unable to contact DopCor instance on port '{0}'", port);
            // When no connection could be made the process is killed, so a failed Start leaves no
            // engine running behind it.
            StopDopCor();
            return false;
        }

        /// <summary>
        /// Fatal error reported.
        /// </summary>
        private void FatalErrorReported()
        {
            Log.Helper.Processing().Error("Dopcor reported a fatal error.");

            // The crash is handed over together with the engine process; this handler can be
            // raised while Init is still running, so dopCorProcess is the one started for this
            // unit.
            var crashHandlingService = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<ICrashHandlingService>();
            crashHandlingService.HandleCrash(dopCorProcess, new DopCorException("DopCor crashed because of an unhandled exception", null));
        }

        /// <summary>
        /// Stops processing for this unit.
        /// </summary>
        public void Stop()
        {
            // Stopping a unit that is not started only logs a warning; it never throws.
            if (!IsStarted) { Log.Helper.Processing().Warn("Unable to stop DopCor. DopCor was not started"); return; }

            StopDopCor();
            IsStarted = false;
        }

        /// <summary>
        /// Gets the dop cor process. For now, used only for unit tests.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use only with unit tests")]
        internal Process GetDopCorProcess()
        {
            return dopCorProcess;               
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Starts DopCor process.
        /// </summary>
        /// <returns><c>true</c> if it succeed; <c>false</c> otherwise</returns>
        [LogTiming]
        private Boolean StartDopCor()
        {
            Log.Helper.DopCor().Info("Start new DopCor instance ({0}", DopCorFilePath);
            dopCorProcess = new Process
            {
                StartInfo = new ProcessStartInfo(DopCorFilePath)
                {
                    WorkingDirectory = Path.GetDirectoryName(DopCorFilePath),
                    Arguments = string.Format("--listening --port={0} --timeout={1}", port, AutoShutdownDelay),
                    WindowStyle = ProcessWindowStyle.Hidden
                },
                EnableRaisingEvents = true
            };

            // Raised on a thread-pool thread, so ProcessingUnitExited handlers must not assume the
            // caller's thread. It also fires after Kill in StopDopCor.
            dopCorProcess.Exited += (sender, e) =>
            {
                IsStarted = false;
                OnProcessingUnitExited(this);
            };

            var ret = dopCorProcess.Start();
            if (ret)
            {
                dopCorProcess.PriorityClass = ProcessPriorityClass.AboveNormal;
                // Started is raised as soon as the process runs, before any connection exists, so
                // DopCor is still null inside the handler.
                OnProcessingUnitStarted(this);
            }

            return ret;
        }

        /// <summary>
        /// Stops DopCor process.
        /// </summary>
        private void StopDopCor()
        {
            // Nothing to do when the process never started or has already exited; in that case the
            // references are kept.
            if (dopCorProcess == null || dopCorProcess.HasExited)
            {
                return;
            }

            try
            {
                dopCorProcess.Kill();
                // The references are cleared only after Kill succeeds; if Kill throws, the error
                // is logged and the old process and client stay in place.
                dopCorProcess = null;
                dopCor = null;
            }
            catch (Exception e)
            {
                Log.Helper.Processing().Error(e, "Unable to stop DopCor instance on port '{0}'", port);
            }
        }
        #endregion

        #region Events handlers
        /// <summary>
        /// Called when [dop cor process exited].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void DopCorProcessExited(object sender, EventArgs e)
        {
            IsStarted = false;
            OnProcessingUnitExited(this);
        }

        /// <summary>
        /// Called when [processing item exited].
        /// </summary>
        /// <param name="unit">The ProcessingUnit.</param>
        private void OnProcessingUnitExited(ProcessingUnit unit)
        {
            // The delegate is copied first so that a concurrent unsubscribe between the check and
            // the call cannot make it null.
            var handler = this.processingUnitExited;
            if (handler != null) { handler(unit); }
        }

        /// <summary>
        /// Called when [processing item started].
        /// </summary>
        /// <param name="unit">The ProcessingUnit.</param>
        private void OnProcessingUnitStarted(ProcessingUnit unit)
        {
            var handler = this.processingUnitStarted;
            if (handler != null) { handler(unit); }
        }
        #endregion
    }
}
