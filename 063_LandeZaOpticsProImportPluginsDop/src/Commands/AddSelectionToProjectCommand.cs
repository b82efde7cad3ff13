/*
 * Adds the current selection to an existing project, chosen either by a string command parameter
 * or by the user in a modal project selection dialog. CanExecute allows this only when something
 * is selected and the project plugin has a non-empty import history. Execute loads every project
 * once, resolves a name (from the parameter or the dialog), then looks the name up in that same
 * list. Only a matching project that is an IEditableDopList is recorded in the import history and
 * receives the items. The routed-event overrides pass WPF command routing to these internal
 * methods and mark each event handled.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using LandeZa.OpticsPro.ImportPlugins.DopProjects.UI;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.PluginBase.Import;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Interfaces;

using PelveNex.Extensibility.Attributes;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
    [ExportModuleType("AddSelectionToProjectCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AddSelectionToProjectCommand : ImportPluginCommand
    {
        [ImportingConstructor]
        internal AddSelectionToProjectCommand(
            [NotNull] IImportPluginsManager pluginsManager,
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] Lazy<IProjectImportPlugin> projectPlugin)
        {
            this.pluginsManager = pluginsManager;
            this.selectionManager = selectionManager;
            this.projectPlugin = projectPlugin;
        }

        internal bool CanExecute()
        {
            // History may be null, so it is checked before Any is called on it.
            var history = projectPlugin.Value.History;
            return selectionManager.SelectedItems.Any() &&
                   history != null &&
                   history.Any();
        }
        
        internal void Execute(string selectedProjectName)
        {
            var allProjects = projectPlugin.Value.GetAllProjects();

            if (string.IsNullOrEmpty(selectedProjectName))
            {
                // The view model shown in the dialog is built from the same project list that the
                // name lookup below uses.
                var projectsVM = new DopProjectsListViewModel(pluginsManager, projectPlugin);
                projectsVM.CreateAllProjectsViewModel(allProjects);

                // Ask the user which project he wants to add the items
                var dialog = new ProjectSelectionDialog
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = projectsVM,
                };

                // ShowDialog returns a nullable bool, and only an explicit true counts; on cancel
                // or close the name stays empty and nothing is added.
                if (dialog.ShowDialog() == true)
                {
                    selectedProjectName = projectsVM.SelectedProject.Name;
                }
            }

            // Add items to the selected project
            if (!string.IsNullOrEmpty(selectedProjectName))
            {
                // The match is on the exact name. SingleOrDefault throws when two projects share
                // it, and no match or a project that is not an IEditableDopList yields null, which
                // skips both steps.
                var selectedProject = allProjects.SingleOrDefault(p => p.Name == selectedProjectName) as IEditableDopList;
                if (selectedProject != null)
                {
                    // Update import history
                    projectPlugin.Value.AddToHistory(selectedProject.DopListUri, selectedProject.Name);

                    // Execute the command
                    selectedProject.AddItems(selectionManager.SelectedItems.ToArray());
                }
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanExecute();
            e.Handled = true;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Execute the command
            string selectedProjectName = e.Parameter as string;
            // A missing or non-string parameter becomes null, which sends Execute down the dialog
            // path.
            Execute(selectedProjectName);

            // Tag event as handled
            e.Handled = true;
        }

        #region Private fields
        private readonly IImportPluginsManager pluginsManager;
        private readonly IDopSelectionManager selectionManager;
        private readonly Lazy<IProjectImportPlugin> projectPlugin;
        #endregion Private fields
    }
}
