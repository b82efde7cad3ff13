/*
 * Exported module with one lookup that returns a CheckForUpdateResult and passes back a new
 * version and a download URL through out parameters.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;

	[ExportModuleType]
	public interface ICheckForUpdates : ISharedModule
	{
		#region Public Methods

		CheckForUpdateResult FindUpdate(string product, string version, out string newVersion, out string downloadUrl);

		#endregion Public Methods
	}
}
