using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Export.Lightroom.Interfaces
{
	/// <summary>
	/// This service handles the process of
	/// registering the Lightroom plugin in Adobe Lightroom
	/// </summary>
	[ExportModuleType]
	public interface ILightroomPluginInstaller
	{
		/// <summary>
		/// Gets whether there is a Lightroom installed.
		/// </summary>
		/// <value>Returns if a Lightroom is installed or not.</value>
		bool IsLightroomInstalled { get; }

		/// <summary>
		/// Gets whether the Lightroom plugin is installed.
		/// </summary>
		/// <value>Returns if the Lightroom plugin is installed or not.</value>
		bool IsLightroomPluginInstalled { get; }

		/// <summary>
		/// Installs the Lightroom plugin if it is not installed already.
		/// </summary>
		void InstallIfNeeded();

		/// <summary>
		/// Upgrades the Lightroom plugin if a newer one is available.
		/// </summary>
		void UpgradeIfNeeded(bool useOldLanguage = false);
	}
}
