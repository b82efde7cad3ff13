/*
 * Opens the project import view by switching to the Import tab and making the first project
 * plug-in the current import plug-in. Choosing a project is left to that plug-in's own interface.
 */
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
	using Services = PelveNex.Extensibility.Services;

	/// <summary>
	/// Command to open projects
    /// </summary>
	[ExportModuleType("OpenProjectCommand", typeof (BaseCommand))]
	public class OpenProjectCommand : ImportPluginCommand
	{
		/// <summary>
		/// Both services are resolved once, when the command object is constructed.
		/// </summary>
		private readonly IApplicationNavigationService navigationService =
			ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IApplicationNavigationService>();

		private readonly ImportPluginsManager importPluginManager =
			ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ImportPluginsManager>();

		protected override void ExecutedRoutedEvent(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			navigationService.SelectTab(ApplicationNavigationTab.Import);

			// First throws when no plug-in of this type is registered, and nothing here catches
			// it.
			Plugin.Plugin dopProjectsPlugin =
				importPluginManager.ImportPlugins.First(plug => plug is Plugin.Plugin) as Plugin.Plugin;
			if (dopProjectsPlugin != null)
			{
				importPluginManager.CurrentImportPlugin = dopProjectsPlugin;
			}
		}
	}
}
