using LandeZa.OpticsPro.DopCommon.WCF;
using LandeZa.OpticsPro.DopCommon;
using PelveNex.Profiles;
using PostSharp.Extensibility;
using System.ServiceModel;

namespace PelveNex.DopCor.Interfaces
{
    /// <summary>
    /// Controller for batch processing
    /// </summary>
    [ServiceContract(
        SessionMode = SessionMode.Required,
        CallbackContract = typeof(IDopCorCallbacks),
        Namespace = "http://www.imaging-vendor.example/OpticsPro/2012")]
    public interface IDopCor
    {
        /// <summary>
        /// Occurs when a process is completed.
        /// </summary>
        event ProcessNotificationEventHandler ProcessFinished;

        /// <summary>
        /// Occurs when a process is started.
        /// </summary>
        event ProcessNotificationEventHandler ProcessStarted;

        /// <summary>
        /// Gets the state of the engine.
        /// </summary>
        DopCorStatus Status { [OperationContract] get; }

        /// <summary>
        /// Initializes the runtime data.
        /// </summary>
        /// <param name="options">The initializing options.</param>
        [OperationContract]
        [NetDataContract]
        bool Init(IDopCorInitOptions options);

        /// <summary>
        /// Processes an image pack.
        /// </summary>
        /// <param name="settings">The source image, adjustment parameters and output settings.</param>
        [OperationContract]
        [NetDataContract]
        bool Process(IProcessSettings settings);

        /// <summary>
        /// Stops the current processing.
        /// </summary>
        [OperationContract]
        void StopProcess();
    }
}
