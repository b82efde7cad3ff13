using System;
using System.ServiceModel;
using LandeZa.OpticsPro.DopCommon.WCF;
using PelveNex.Logger.Extension;


using PelveNex.DopCor.Interfaces;
using PelveNex.DopCor.Exceptions;
using PelveNex.DopCor.Remote.Exceptions;

namespace PelveNex.DopCor.Remote
{
    using Helpers = LandeZa.OpticsPro.DopCommon.WCF.Helpers;

    public class DopCorClient : IDopCor, IDopCorCallbacks, IDisposable
    {
        public delegate void CommunicationFailedEventHandler(DopCorClient sender);

        private readonly IDopCor dopCor;
        private ProcessInfoClient processInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="DopCorClient"></see> class with the given port.
        /// </summary>
        /// <param name="port">The port to connect the client to.</param>
        public DopCorClient(UInt16 port)
        {
            dopCor = ExceptionsConverter.Convert(() =>
                                                     {
                                                         var dopCorCom = (ICommunicationObject)Helpers.CreateClient<IDopCor>(DopCor.BaseAddress, port.ToString(), this);
                                                         try
                                                         {
                                                             dopCorCom.Open(Helpers.DefaultTimeout);
                                                             dopCorCom.Faulted += RaiseCommunicationFailed;
                                                         }
                                                         finally
                                                         {
                                                             if (dopCorCom.State != CommunicationState.Opened)
                                                                 Close();
                                                         }

                                                         return (IDopCor)dopCorCom;
                                                     });
        }

        /// <summary>
        /// Occurs when communication error occurs between client and DopCor.
        /// </summary>
        public event CommunicationFailedEventHandler CommunicationFailed;

        /// <summary>
        /// Occurs when processing has finished.
        /// </summary>
        public event ProcessNotificationEventHandler ProcessFinished;

        /// <summary>
        /// Occurs when processing has started.
        /// </summary>
        public event ProcessNotificationEventHandler ProcessStarted;

        /// <summary>
        /// Occurs when a fatal error is reported while processing image.
        /// </summary>
        public event Action FatalErrorReported;

        /// <summary>
        /// Gets DopCor status.
        /// </summary>
        public DopCorStatus Status
        {
            get
            {
                return ExceptionsConverter.Convert(() => dopCor.Status);
            }
        }

        /// <summary>
        /// Gets the object that allows to get the processing status.
        /// </summary>
        public ProcessInfoClient ProcessInfo
        {
            get
            {
                return ExceptionsConverter.Convert(() => processInfo);
            }
        }

        internal bool ConnexionOpened
        {
            get
            {
                return ((ICommunicationObject)dopCor).State == CommunicationState.Opened;
            }
        }

        /// <summary>
        /// Initializes the runtime with the given options.
        /// </summary>
        /// <param name="options">The options that puts the runtime inside a specified state.</param>
        public bool Init(IDopCorInitOptions options)
        {
            return ExceptionsConverter.Convert(() => dopCor.Init(options));
        }

        /// <summary>
        /// Processes an image.
        /// </summary>
        /// <param name="settings">The source image, adjustment parameters and output settings of the processing.</param>
        public bool Process(IProcessSettings settings)
        {
            return ExceptionsConverter.Convert(() => dopCor.Process(settings));
        }

        /// <summary>
        /// Stops the image processing.
        /// </summary>
        public void StopProcess()
        {
            ExceptionsConverter.Convert(() => dopCor.StopProcess());
        }

        /// <summary>
        /// Closes the connection to the DopCor service.
        /// </summary>
        public void Close()
        {
            if (dopCor != null)
            {
                ((ICommunicationObject)dopCor).Faulted -= RaiseCommunicationFailed;
                ((ICommunicationObject)dopCor).CloseConnection();
            }
        }

        public void Dispose()
        {
            ProcessFinished = null;
            ProcessStarted = null;
            Close();
        }

        public static bool IsPortAvailable(UInt16 port)
        {
            return Helpers.IsPortAvailable<DopCor>(port);
        }

        #region IDopCorCallbacks
        void IDopCorCallbacks.OnProcessStarted(string relativeUri)
        {
               processInfo = new ProcessInfoClient(this, relativeUri);

            var handler = ProcessStarted;
            if (handler != null)
                handler(this, processInfo);
        }

        void IDopCorCallbacks.OnProcessFinished(string relativeUri)
        {
            try
            {
                var handler = ProcessFinished;

                if (handler != null)
                    handler(this, processInfo);
            }
			finally
			{
	            processInfo.Close();
			}
        }

        void IDopCorCallbacks.OnNotifyPropertyChanged(string propertyName)
        {
            processInfo.RaisePropertyChanaged(propertyName);
        }

        void IDopCorCallbacks.OnErrorAdded(Exception exception)
        {
            processInfo.RaiseErrorAdded(exception);
        }

        void IDopCorCallbacks.OnFatalError()
        {
            OnFatalErrorReported();
        }

        #endregion

        internal void RaiseCommunicationFailed(object sender, EventArgs e)
        {
            Close();

            var handler = CommunicationFailed;
            if (handler != null)
                handler(this);
        }
        private void OnFatalErrorReported()
        {
            var handler = FatalErrorReported;
            if (handler != null)
                handler();
        }
    }
}
