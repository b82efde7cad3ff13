namespace PelveNex.DopCor.Interfaces
{
	using System;
	using System.Collections.Generic;

	using LandeZa.OpticsPro.DopCommon.WCF;
	using LandeZa.OpticsPro.Interfaces.OutputSettings;

	/// <summary>
	/// How a process notification should be handled.
	/// </summary>
	/// <param name="dopCor">The process originator.</param>
	/// <param name="processInfos">The process Infos.</param>
	public delegate void ProcessNotificationEventHandler(IDopCor dopCor, IProcessInfo processInfos);

	/// <summary>
	/// Handles deviations from the expected course of action when the client
	/// calls <see cref="IDopCor"/> methods.
	/// </summary>
	/// <param name="exception">The exception that occurs upon <see cref="IDopCor"/> method calls.</param>
	public delegate void ErrorEventHandler(Exception exception);

	/// <summary>
	/// Value reported by IDopCor.Status.
	/// </summary>
	public enum DopCorStatus
	{
		NotReady,
		Idle,
		Processing
	}

	/// <summary>
	/// Processing information.
	/// </summary>
	[System.ServiceModel.ServiceContract(Namespace = "http://www.landeza.com/OpticsPro/2012")]
	public interface IProcessInfo : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Raised when a processing error is added.
		/// </summary>
		event ErrorEventHandler ErrorAdded;

		/// <summary>
		/// Retrieves the Cancellation value.
		/// </summary>
		bool IsCancelled { [System.ServiceModel.OperationContract] get; }

		/// <summary>
		/// Retrieves the Error Status.
		/// </summary>
		bool HasErrors { [System.ServiceModel.OperationContract] get; }

		/// <summary>
		/// Retrieves the Object Errors.
		/// </summary>
		IEnumerable<Exception> Errors { [LandeZa.OpticsPro.DopCommon.WCF.NetDataContractAttribute][System.ServiceModel.OperationContract] get; }

		/// <summary>
		/// Retrieves the output paths of the saved images, by output settings.
		/// </summary>
		IDictionary<IFileOutputSettings, string> SavedImages { [LandeZa.OpticsPro.DopCommon.WCF.NetDataContractAttribute][System.ServiceModel.OperationContract] get; }

		string CurrentStep { [System.ServiceModel.OperationContract] get; }

		/// <summary>
		/// Unsigned, so never negative.
		/// </summary>
		uint Progression { [System.ServiceModel.OperationContract] get; }
	}

	/// <summary>
	/// Settings passed to IDopCor.Init. The pool sizes and thread count are ushort, so at most
	/// 65535.
	/// </summary>
	public interface IDopCorInitOptions
	{
		ushort TileMemoryPoolSize { get; }

		ushort AlgoMemoryPoolSize { get; }

		ushort MaxProcessingThreads { get; }

		string CafsFolderPath { get; }

		string CafsDatabase { get; }

		bool UseGpuAcceleration { get; }

		bool UseOpenCLAcceleration { get; }

		bool UseTileManager { get; }

		bool UseVolatile { get; }
	}

	/// <summary>
	/// Input for a single IDopCor.Process call.
	/// </summary>
	public interface IProcessSettings
	{
		string SourceImagePath { get; }

		IDictionary<string, object> ProcessingParameters { get; }

		IEnumerable<IFileOutputSettings> OutputSettings { get; }

		bool PreserveXMPMetadata { get; }
	}

	/// <summary>
	/// Sessions are required, so each client keeps its own channel, and IDopCorCallbacks calls
	/// travel back over it.
	/// </summary>
	[System.ServiceModel.ServiceContract(Namespace = "http://www.landeza.com/OpticsPro/2012", SessionMode = System.ServiceModel.SessionMode.Required,
		CallbackContract = typeof(IDopCorCallbacks))]
	public interface IDopCor
	{
		/// <summary>
		/// Events carry no OperationContract and are not exposed as service operations; remote
		/// clients are notified through IDopCorCallbacks.
		/// </summary>
		event ProcessNotificationEventHandler ProcessFinished;

		event ProcessNotificationEventHandler ProcessStarted;

		DopCorStatus Status { [System.ServiceModel.OperationContract] get; }

		[System.ServiceModel.OperationContract]
		[NetDataContract]
		bool Init(IDopCorInitOptions options);

		[System.ServiceModel.OperationContract]
		[NetDataContract]
		bool Process(IProcessSettings settings);

		[System.ServiceModel.OperationContract]
		void StopProcess();
	}

	public interface IDopCorCallbacks
	{
		/// <summary>
		/// One-way: the service does not wait for the client to handle the callback.
		/// </summary>
		[System.ServiceModel.OperationContract(IsOneWay = true)]
		void OnProcessStarted(string relativeUri);

		[System.ServiceModel.OperationContract(IsOneWay = true)]
		void OnProcessFinished(string relativeUri);

		[System.ServiceModel.OperationContract(IsOneWay = true)]
		void OnNotifyPropertyChanged(string propertyName);

		[System.ServiceModel.OperationContract(IsOneWay = true)]
		[NetDataContract]
		void OnErrorAdded(Exception exception);

		/// <summary>
		/// Not one-way, so the service waits until the client returns or the call fails.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[NetDataContract]
		void OnFatalError();
	}
}
