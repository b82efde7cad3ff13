using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon;
using PelveNex.Uri;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.UI;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PelveNex.Helpers;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
	using Services = PelveNex.Extensibility.Services;

	/// <summary>
	/// Handles external drop commands on the project list
	/// </summary>
	[ExportModuleType("ExternalDropOnProjectCommand", typeof (BaseCommand))]
	public class ExternalDropOnProjectCommand : ImportPluginCommand
	{
		/// <summary>
		/// Resolved once, when the command instance is constructed, so the factory module must
		/// already be registered with the service locator by then.
		/// </summary>
		private readonly IDopItemFactory itemsFactory =
			ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopItemFactory>();

		/// <summary>
		/// Guards against a second drop starting while items from the previous one are still being
		/// created; it is cleared in the finally block of CreateItems.
		/// </summary>
		private bool isDropping;

		/// <summary>
		/// Checks if <see cref="ImportPluginCommand.CanExecuteRoutedEvent"/> event can be handled
		/// </summary>
		protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
		{
			//Only handle IDropCommand datas
			IDropCommandData dropData = e.Parameter as IDropCommandData;
			if (dropData == null)
			{
				return;
			}

			// A data object without a file-drop list of strings yields null, so the command stays
			// disabled for anything that is not a file drop.
			e.CanExecute = GetDroppedFiles(dropData.DataObject) != null;
			e.Handled = true;
		}

		/// <summary>
		/// Handles <see cref="ImportPluginCommand.ExecutedRoutedEvent"/> event
		/// </summary>
		protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
		{
			IDropCommandData dropData = e.Parameter as IDropCommandData;
			if (dropData == null)
			{
				return;
			}

			string[] files = GetDroppedFiles(dropData.DataObject);

			if (files == null)
			{
				return;
			}

			// A drop arriving during an ongoing creation is ignored, not queued.
			if (isDropping)
			{
				return;
			}

			isDropping = true;

			Application.Current.MainWindow.Activate();

			bool projectCreationCancelled = false;
			bool showDialog = true;
			// The file count sets the progress total; each file advances it by one in CreateItems.
			CreateProjectViewModel vm = new CreateProjectViewModel((uint) files.Length);
			//dont create project if creation is cancelled by user
			vm.CreationCancelled += () => { projectCreationCancelled = true; };

			CreateProjectDialog dialog = new CreateProjectDialog();
			dialog.DataContext = vm;
			dialog.Owner = Application.Current.MainWindow;

			//Show dialog if creation of items is long (it seems like a solution to the window owner problem when several drop instance are done)
			if (dropData.UseBackgroundThread)
			{
				Task.Factory.StartNew(() =>
				                      	{
				                      		// The dialog is only shown if creation is still
				                      		// running after about a second; showDialog is cleared
				                      		// once the loop ends, so short imports never show it.
				                      		Thread.Sleep(1000);
				                      		DispatcherHelper.Instance.DispatchAsync(() =>
				                      		{
				                      			if (showDialog)
				                      			{
				                      				// ShowDialog blocks this dispatched callback until
				                      				// the dialog is closed with a DialogResult set.
				                      				dialog.ShowDialog();	
				                      			}
				                      		}, DispatcherPriority.Normal);
				                      	});	
			}
			

			//Do the actual item creation
			if (dropData.UseBackgroundThread)
			{
				// The lambda captures the local flags, so the cancel handler, the delayed dialog
				// check and the loop all read and write the same variables.
				Task.Factory.StartNew(() => CreateItems(files, ref projectCreationCancelled, vm, dialog, ref showDialog));	
			}
			else
			{
				CreateItems(files, ref projectCreationCancelled, vm, dialog, ref showDialog);
			}
			
			e.Handled = true;
		}


		private void CreateItems(string[] files, ref bool projectCreationCancelled, CreateProjectViewModel vm,
			CreateProjectDialog dialog, ref bool showDialog)
		{
			try
			{
				List<IDopItem> createdItems = new List<IDopItem>();
				foreach (string file in files)
				{
					// Cancellation is only checked between files, so a file already being
					// processed finishes first.
					if (projectCreationCancelled)
					{
						break;
					}

					//Create the url to call the default file handler
					DopUri itemUri = new DopUri("dopinputitem", file, new DopUriQuery("mode", "file"));

					createdItems.AddRange(itemsFactory.CreateDopItems(itemUri));

					vm.IncrementProgress();
				}

				// Must be cleared before dispatching the close, so a delayed dialog that has not
				// opened yet never opens.
				showDialog = false;
				CloseDialog(dialog, vm, true);

				//Create the associated project and add the items in the list, if no project creation cancel
				if (!projectCreationCancelled && createdItems.Count > 0)
				{
					IEditableDopList list = null;
					// Project creation, list updates and selection touch UI-bound objects, so they
					// run synchronously on the dispatcher thread.
					DispatcherHelper.Instance.DispatchSync(() =>
					                         	{
													list = CreateProjectAndSwitchImportTab();
													if (list != null)
													{
														list.AddItems(createdItems);
													}
					                         		// The selection is set even when no list was
					                         		// obtained, in which case CurrentList becomes null.
					                         		ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).
					                         			GetModule<IDopSelectionManager>().CurrentList = list;
					                         	});
				}
			}
			catch (Exception ex)
			{
				// Keeps a delayed dialog from opening and closes one already shown.
				showDialog = false;
				CloseDialog(dialog, vm, false);
				PelveNex.Logger.Extension.Log.Helper.DopProjectsImportPlugin().Error(ex, "CreateItems failed");
				throw;
			}
			finally
			{
				// Cleared on every exit, including exceptions from the item factory, so later
				// drops are not blocked.
				isDropping = false;
			}
		}

		private static void CloseDialog(CreateProjectDialog dialog, CreateProjectViewModel vm, bool dialogResult)
		{
			DispatcherHelper.Instance.DispatchAsync(() =>
			{
				// Setting DialogResult before Close is required; the dialog's Closing handler
				// cancels any close while DialogResult is null.
				if (dialog.IsVisible)
				{
					dialog.DialogResult = dialogResult;
					dialog.Close();
					vm.Cleanup();
				}
			});
		}

		private string[] GetDroppedFiles(IDataObject dataObject)
		{
			if (dataObject == null)
			{
				return null;
			}

			return dataObject.GetData(DataFormats.FileDrop) as string[];
		}

		/// <summary>
		/// Create a new project and switch to project import tab
		/// Return the list associated to the new project
		/// </summary>
		internal static IEditableDopList CreateProjectAndSwitchImportTab()
		{
			//Switch to project import interface
			IApplicationNavigationService navigationService =
				ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).
					GetModule<IApplicationNavigationService>();

			//Get import plugin
			ImportPluginsManager importPluginManager =
				ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ImportPluginsManager>();
			try
			{
				// SingleOrDefault throws if more than one such plugin is registered; that
				// exception is caught and logged below.
				DopProjects.Plugin.Plugin dopProjectsPlugin =
					importPluginManager.ImportPlugins.OfType<DopProjects.Plugin.Plugin>().SingleOrDefault();

				if (dopProjectsPlugin != null)
				{
					importPluginManager.CurrentImportPlugin = dopProjectsPlugin;

					if (dopProjectsPlugin.PluginUIObject.PluginNavigator != null)
					{
						PluginViewModel pluginViewModel =
							dopProjectsPlugin.PluginUIObject.PluginNavigator.DataContext as PluginViewModel;
						if (pluginViewModel != null)
						{
							//Switch to file import interface
							navigationService.SelectTab(ApplicationNavigationTab.Import);

							// create a new project
							var newProject = pluginViewModel.ProjectsListViewModel.CreateProject(dopProjectsPlugin.Description, null, true);
							if (newProject != null)
							{
								return newProject;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				PelveNex.Logger.Extension.Log.Helper.DopProjectsImportPlugin().Error(ex, "CreateProjectAndSwitchImportTab failed");
			}
			// Null covers a missing plugin, navigator or view model, a failed creation, a list
			// that is not editable, or a logged exception.
			return null;
		}
	}
}
