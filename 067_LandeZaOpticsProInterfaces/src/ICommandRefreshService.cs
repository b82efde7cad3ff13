/*
 * Exported service with a single call that takes no arguments and requests that command CanExecute
 * state be re-evaluated.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using PelveNex.LocalizationHelpers;

	[ExportModuleType]
	public interface ICommandRefreshService : IService
	{
		#region Public Methods

		void RequestCanExecuteRefresh();

		#endregion Public Methods
	}
}
