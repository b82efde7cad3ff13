/*
 * Starts renaming a project, bound to the F2 key through the base constructor. The command is
 * enabled only while the selection manager's current list is an IDopProjectList. Executing it
 * switches to the Import tab and puts the project list view model's selected project into edit
 * mode. The enabling check and the project that gets edited come from two different objects: the
 * selection manager and the list view model.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.PluginBase.Import;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;

using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
    [ExportModuleType("RenameProjectCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class RenameProjectCommand : ImportPluginCommand
    {
        [ImportingConstructor]
        internal RenameProjectCommand(
            IDopSelectionManager selectionManager,
            IApplicationNavigationService applicationNavigationService,
            DopProjectsListViewModel dopProjectsListViewModel)
            : base(Key.F2)
        {
            if (selectionManager == null)
                throw new ArgumentNullException("selectionManager");
            if (applicationNavigationService == null)
                throw new ArgumentNullException("applicationNavigationService");
            if (dopProjectsListViewModel == null)
                throw new ArgumentNullException("dopProjectsListViewModel");

            this.selectionManager = selectionManager;
            this.applicationNavigationService = applicationNavigationService;
            this.dopProjectsListViewModel = dopProjectsListViewModel;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            applicationNavigationService.SelectTab(ApplicationNavigationTab.Import);
            // The selected project is read after navigation. When none is selected, the command
            // only switches tabs.
            var selectedProject = dopProjectsListViewModel.SelectedProject;
            if (selectedProject != null)
            {
                // Setting IsInEditMode on the project's view model is the whole rename action
                // here; the new name is not handled by this command.
                selectedProject.IsInEditMode = true;
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null CurrentList fails the type test, so the command is disabled. e.Handled is not
            // set.
            e.CanExecute = selectionManager.CurrentList is IDopProjectList;
        }

        #region Private fields
        private readonly IDopSelectionManager selectionManager;
        private readonly IApplicationNavigationService applicationNavigationService;
        private readonly DopProjectsListViewModel dopProjectsListViewModel;
        #endregion Private fields
    }
}
