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
using PelveNex.Logger.Extension;
using Solvanex.Processing.Properties;
using PostSharp.Patterns.Diagnostics;

namespace Solvanex.Processing
{
    internal class ProcessingUnit
    {
        #region Constants
        private const ushort ConnectionAttemptsMax = 400; // 400 * 200ms = 80s
        private const ushort DelayBetweenAttempts = 200; // 200ms
        #endregion

        #region Static fields
        private static readonly string DopCorDirectory;
        private static readonly string DopCorFilePath;
        #endregion

        #region Instance fields
        private readonly ushort port;
        private readonly IDopCorInitOptions options;
        private readonly ushort AutoShutdownDelay = Settings.Default.DopCorShutdownDelay;
        private DopCorClient dopCorClient;
        private Process dopCorProcess;
        private volatile bool hasExited;
        #endregion

        #region Constructors

        static ProcessingUnit()
        {
            DopCorDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DopCorFilePath = Path.Combine(DopCorDirectory, "DopCor.exe");
        }

        public ProcessingUnit(ushort port, IDopCorInitOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            this.port = port;
            this.options = options;
        }

        #endregion

        #region Events
        public event Action<ProcessingUnit> ProcessingUnitExited;
        public event Action<ProcessingUnit> ProcessingUnitStarted;
        #endregion

        #region Properties

        public IDopCorInitOptions Options
        {
            get { return options; }
        }

        public IDopCor DopCor
        {
            get { return dopCorClient; }
        }

        public bool IsStarted
        {
            get { return !hasExited && dopCorProcess != null && !dopCorProcess.HasExited; }
        }

        public bool IsReleased { get; set; }

        #endregion

        #region Public API
        public bool Start() 
        {
            return Start(new CancellationToken());
        }

        public bool Start(CancellationToken cancellationToken)
        {
            if (IsStarted)
            {
                Log.Helper.Processing().Warn("DopCor already started");
                return false;
            }

            if (!StartDopCorProcess())
            {
                Log.Helper.Processing().Error("Unable to start DopCor process");
                return false;
            }

            if (!TryCreateDopCorClient(cancellationToken))
            {
                Log.Helper.Processing().Debug("Unable to contact DopCor instance on port '{0}'", port);
                StopDopCorProcess();
                return false;                
            }

            if (!InitDopCor())
            {
                Log.Helper.Processing().Debug("Unable to initialize DopCor instance on port '{0}'", port);
                StopDopCorProcess();
                return false;                                
            }

            Log.Helper.Processing().Debug("New DopCor instance on port '{0}' started", port);
            return true;
        } 

        public void Stop() 
        {
            if (IsStarted)
            {
                StopDopCorProcess();
                return;
            }

            Log.Helper.Processing().Warn("Unable to stop DopCor. DopCor was not started");
        }

        [Obsolete("Use only with unit tests")]
        internal Process GetDopCorProcess()
        {
            return dopCorProcess;
        }
        #endregion

        #region Private API
        [Log]
        private bool StartDopCorProcess()
        {
            try
            {
                Log.Helper.DopCor().Info("Start new DopCor instance ({0}", DopCorFilePath);
                dopCorProcess = new Process();
                dopCorProcess.EnableRaisingEvents = true;
                dopCorProcess.StartInfo = new ProcessStartInfo(DopCorFilePath);
                dopCorProcess.StartInfo.WorkingDirectory = DopCorDirectory;
                dopCorProcess.StartInfo.Arguments = String.Format("--listening --port={0} --timeout={1}", port, AutoShutdownDelay);
#if DEBUG
                dopCorProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
#else
                dopCorProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
#endif
                var started = dopCorProcess.Start();

                if (started)
                {
                    dopCorProcess.PriorityClass = ProcessPriorityClass.AboveNormal;
                    RaiseProcessingUnitStarted(this);
                }

                return started;
            }
            catch (Exception e)
            {
                Log.Helper.Processing().Error(e, "Unable to start process for DopCor, port '{0}'", port);
                return false;
            }
        }
        
        private void StopDopCorProcess()
        {
            // Kill directly the process
            if (dopCorProcess != null && !dopCorProcess.HasExited)
            {
                try
                {
                    dopCorProcess.Kill();
                    dopCorProcess.WaitForExit();
                    dopCorProcess = null;
                }
                catch (Exception e)
                {
                    Log.Helper.Processing().Error(e, "Unable to stop DopCor instance on port '{0}'", port);
                }
            }
        }


        [Log]
        private bool TryCreateDopCorClient(CancellationToken cancellationToken)
        {
            for (int i = 0; i < ConnectionAttemptsMax; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                if (dopCorProcess.HasExited)
                {
                    return false;
                }

                try
                {
                    dopCorClient = new DopCorClient(port);
                    return true;
                }
                catch (ConnexionOpenException)
                {
                    Thread.Sleep(DelayBetweenAttempts);
                }
                catch (Exception e)
                {
                    Log.Helper.Processing().Debug(e, "Unexpected exception when trying to contact DopCor instance on port '{0}'", port);
                    return false;
                }
            }

            return false;
        }


        [Log]
        private bool InitDopCor()
        {
            try
            {
                if (!dopCorClient.Init(options))
                {
                    return false;
                }
                dopCorProcess.PriorityClass = ProcessPriorityClass.BelowNormal;

                dopCorProcess.Exited += OnExited;
                dopCorClient.FatalErrorReported += OnFatalErrorReported;

                return true;
            }
            catch (Exception e)
            {
                Log.Helper.Processing().Error(e, "Unable to contact DopCor instance on port '{0}'", port);
                return false;
            }
        }

        private void OnFatalErrorReported()
        {
            Log.Helper.Processing().Error("Dopcor reported a fatal error.");
            Services.Helper.ServiceLocator().GetService<ICrashHandlingService>().HandleCrash(dopCorProcess, new DopCorException("DopCor crashed because of an unhandled exception"));
        }

        private void OnExited(object sender, EventArgs e)
        {
            hasExited = true;
            RaiseProcessingUnitExited(this);
        }

        private void RaiseProcessingUnitStarted(ProcessingUnit unit)
        {
            var handler = ProcessingUnitStarted;
            if (handler != null)
            {
                handler(unit);
            }
        }

        private void RaiseProcessingUnitExited(ProcessingUnit unit)
        {
            var handler = ProcessingUnitExited;
            if (handler != null)
            {
                handler(unit);
            }
        }
        #endregion
    }
}
