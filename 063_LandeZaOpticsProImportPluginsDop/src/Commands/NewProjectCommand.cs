/*
 * Creates a new project from a command bound to Ctrl+N. It selects the Import tab, makes the first
 * project plug-in current, and asks the view model behind that plug-in's navigator to create a
 * project named after the plug-in's description.
 */
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
	using Services = PelveNex.Extensibility.Services;

	/// <summary>
	/// Command to create a new project
    /// </summary>
	[ExportModuleType("NewProjectCommand", typeof (BaseCommand))]
	public class NewProjectCommand : ImportPluginCommand
	{
		/// <summary>
		/// The base constructor receives the key gesture, so Ctrl+N triggers this command.
		/// </summary>
		public NewProjectCommand() : base(Key.N, ModifierKeys.Control)
		{
		}

		private IApplicationNavigationService navigationService =
			ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IApplicationNavigationService>();

		private ImportPluginsManager importPluginManager =
			ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ImportPluginsManager>();

		protected override void ExecutedRoutedEvent(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			navigationService.SelectTab(ApplicationNavigationTab.Import);

			// First throws if no registered plug-in is of this type. This lookup and the tab
			// switch sit outside the try block, so such an exception is not logged here.
			Plugin.Plugin dopProjectsPlugin = importPluginManager.ImportPlugins.First(plug => plug is Plugin.Plugin) as Plugin.Plugin;
			if (dopProjectsPlugin != null)
			{
				try
				{
					importPluginManager.CurrentImportPlugin = dopProjectsPlugin;
					//create new project in plugin navigator
					if (dopProjectsPlugin.PluginUIObject.PluginNavigator != null)
					{
						PluginViewModel pluginViewModel =
							dopProjectsPlugin.PluginUIObject.PluginNavigator.DataContext as PluginViewModel;
						if (pluginViewModel != null)
						{
							// create a new project
							pluginViewModel.ProjectsListViewModel.CreateProject(dopProjectsPlugin.Description, null, true);
						}
					}
				}
				catch (System.Exception ex)
				{
					// Errors end here, so the command returns normally even when no project was
					// created.
					PelveNex.Logger.Extension.Log.Helper.DopProjectsImportPlugin().Error(ex, "NewProjectCommand failed");
				}
			}
		}
	}
}
