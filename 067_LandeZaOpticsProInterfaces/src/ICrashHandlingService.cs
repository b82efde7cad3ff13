namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Exported service for crash handling. It raises CrashOccurred with the Process and Exception
	/// involved and keeps two crash counts. It also exposes settable kill-after-crash and dialog
	/// flags, and sends termination reports for hangs and for crashes.
	/// </summary>
	[ExportModuleType]
	public interface ICrashHandlingService : IService
	{
		#region Events

		event Action<Process, Exception> CrashOccurred;

		#endregion Events

		#region Properties

		int OpticsProCrashCount { get; }

		int DopCorCrashCount { get; }

		bool KillAfterCrash { get; set; }

		bool DisplayDialog { get; set; }

		#endregion Properties

		#region Methods

		void HandleCrash(Process process, Exception exception);

		void SendHangoutTermination();

		void SendCrashTermination(AbnormalTerminationProcess value, string exceptionPattern, string exceptionStack);

		#endregion Methods
	}
}
