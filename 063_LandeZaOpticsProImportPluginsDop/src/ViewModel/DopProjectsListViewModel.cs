/*
 * Holds the plugin's shared list of project rows together with its sort options and the commands
 * bound to the list UI. The owner fills the rows with CreateAllProjectsViewModel, and later rows
 * are added and removed through CreateProject and DeleteProject. For each subscribed row, this
 * view model listens to name changes and ProjectListChanged and re-raises them as
 * ProjectNameChanged and ProjectChanged. Selecting a row also raises ProjectChanged with that
 * row's list, except while a project is being created. A sort choice is written to settings and
 * announced through SorterChanged for the owner to apply, and dragging or dropping onto a row
 * forwards the data to that row.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Properties;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.UI;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;
using Solvanex.Mvvm.Commands;
using System.Windows;
using System.Windows.Interop;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.DialogBox;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensions;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using MouseButtonState = System.Windows.Input.MouseButtonState;
using Application = System.Windows.Application;


#endregion

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel {
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]

    internal class DopProjectsListViewModel : ViewModelBase, ISharedModule {
        private readonly IImportPluginsManager pluginsManager;
        private readonly Lazy<IProjectImportPlugin> lazyPlugin;
        private readonly List<DopProjectsListSorterViewModel> sorters;
        private readonly ObservableCollection<DopProjectViewModel> projects;

        private DopProjectViewModel selectedProject;
        private DopProjectsListSorterViewModel currentSort;
        private bool isCreatingProject;

        public event Action<DopProjectViewModel> ProjectNameChanged;
        public event EventHandler SorterChanged;
        internal event Action<IDopList> ProjectChanged;

        [ImportingConstructor]
        public DopProjectsListViewModel([NotNull] IImportPluginsManager pluginsManager, [NotNull] Lazy<IProjectImportPlugin> lazyPlugin) {
            // There are two sort options, by name and by creation date; the name option starts
            // checked and selected.
            this.sorters = new List<DopProjectsListSorterViewModel> { new DopProjectsListSorterViewModel("Name", Resources.Name, true), new DopProjectsListSorterViewModel("CreationDate", Resources.CreationDate, false), };
            this.pluginsManager = pluginsManager;
            this.lazyPlugin = lazyPlugin;
            SelectedSort = sorters[0];
            this.projects = new ObservableCollection<DopProjectViewModel>();
            // Creates a project with an empty description and the default name, and opens the new
            // row for renaming.
            CreateProjectCommand = new RelayCommand((obj) => CreateProject(new DopProjectListDescription(), null, true));
            DeleteProjectCommand = new RelayCommand(DeleteSelectedProject);
            // Renaming is offered only while a row is selected.
            RenameProjectCommand = new RelayCommand(obj => RenameProject(), obj => this.selectedProject != null);
            DragCommand = new RelayCommand<Tuple<DragEventArgs, DopProjectViewModel>>(Drag);
            DropCommand = new RelayCommand<Tuple<DragEventArgs, DopProjectViewModel>>(Drop);
        }

        public ObservableCollection<DopProjectViewModel> Projects {
            get {
                return this.projects;
            }
        }

        public DopProjectViewModel SelectedProject {
            get {
                return this.selectedProject;
            }

            set {
                // While CreateProject runs, selection writes are dropped, so adding and selecting
                // the new row raises no ProjectChanged.
                if (!this.isCreatingProject) {
                    this.selectedProject = value;
                    RaisePropertyChanged(() => SelectedProject);
                    // Clearing the selection reports null to ProjectChanged listeners.
                    RaiseProjectChanged(value == null ? null : value.DopList);
                }
            }
        }

        public DopProjectsListSorterViewModel SelectedSort {
            get {
                return this.currentSort;
            }

            private set {
                this.currentSort = value;
                RaisePropertyChanged(() => SelectedSort);
            }
        }

        public ICommand SorterCommand {
            get {
                // A new command is built on each get; picking the already selected sorter flips
                // its direction.
                return new RelayCommand<DopProjectsListSorterViewModel>(sorter => this.ChangeSorting(sorter, false));
            }
        }

        public IEnumerable<DopProjectsListSorterViewModel> SortersList {
            get {
                return this.sorters;
            }
        }

        public bool TrackSelection {
            get {
                // Asks the plugins manager on every read; the Lazy creates the plugin on first
                // use.
                return pluginsManager.ShouldTrackSelection(lazyPlugin.Value);
            }
        }
        public ICommand CreateProjectCommand { get; private set; }
        public ICommand DeleteProjectCommand { get; private set; }
        public ICommand RenameProjectCommand { get; private set; }

        public ICommand DragCommand { get; private set; }

        public ICommand DropCommand { get; private set; }

        #region Public Methods

        public override void Cleanup() {
            UnsubscribeProjectsEvents();
            base.Cleanup();
        }

        public void CreateAllProjectsViewModel(IEnumerable<IDopList> allProjects) {
            // Detaches and cleans up the rows already in projects; the subscribe step afterwards
            // hooks every row then in projects.
            UnsubscribeProjectsEvents();
            allProjects.ForEach(p => this.projects.Add(new DopProjectViewModel(p)));
            SubscribeProjectsEvents();
        }

        public IEditableDopList CreateProject(IDopListDescription dopListDescription, string defaultName, bool isInEditMode) {
            // A null defaultName falls back to the resource default; if the handler returns null,
            // no row is added and null is returned.
            IEditableDopList newProject = DopProjectListHandler.CreateProject(defaultName ?? Resources.DefaultProjectName, dopListDescription);

            if (newProject != null) {
                try {
                    // The flag is set before the row is added and selected, and the finally block
                    // clears it even if a step throws.
                    this.isCreatingProject = true;

                    var vmProject = new DopProjectViewModel(newProject);
                    // The new row is hooked here directly, because SubscribeProjectsEvents runs
                    // only from CreateAllProjectsViewModel.
                    vmProject.Subscribe(RaiseProjectNameChanged, e => e.Name);
                    vmProject.ProjectListChanged += RaiseProjectChanged;
                    this.projects.Add(vmProject);
                    vmProject.IsSelected = true;
                    vmProject.IsInEditMode = isInEditMode;
                }
                finally {
                    this.isCreatingProject = false;
                }
            }

            return newProject;
        }

        public void DeleteProject(DopProjectViewModel dopProjectViewModel) {
            if (dopProjectViewModel != null) {
                // The stored project is deleted first; then the row's handlers are detached, the
                // row is removed, and its Cleanup unhooks it from its list. A null argument does
                // nothing.
                DopProjectListHandler.DeleteProject(dopProjectViewModel.DopList);
                dopProjectViewModel.ProjectListChanged -= RaiseProjectChanged;
                dopProjectViewModel.Unsubscribe(RaiseProjectNameChanged, e => e.Name);
                this.projects.Remove(dopProjectViewModel);
                dopProjectViewModel.Cleanup();
            }
        }

        public void SetSorterFromFieldNameAndDirection(string fieldName, ListSortDirection direction) {
            // An unknown field name is ignored; force keeps the given direction instead of
            // toggling it when that sorter is already selected.
            DopProjectsListSorterViewModel sorter = this.SortersList.Where(s => s.FieldName == fieldName).FirstOrDefault();
            if (sorter != null) {
                sorter.Direction = direction;
                this.ChangeSorting(sorter, true);
            }
        }

        #endregion

        #region Command Methods
        private void DeleteSelectedProject(object o) {
            DopProjectViewModel dopProjectViewModel = o as DopProjectViewModel;
            if (dopProjectViewModel != null) {
                // The row is the dialog's DataContext, and the main window owns the dialog.
                DeletionConfirmationDialog dialog = new DeletionConfirmationDialog {
                    DataContext = dopProjectViewModel,
                    Owner = Application.Current.MainWindow
                };

                bool? dialogResult = dialog.ShowDialog();
                // Only an explicit true result deletes, so closing the dialog any other way keeps
                // the project.
                if (dialogResult.HasValue && dialogResult.Value) {
                    this.DeleteProject(dopProjectViewModel);
                }
            }
        }

        private void RenameProject() {
            if (this.selectedProject != null) {
                // This only switches the selected row into edit mode; the row carries out the
                // rename itself.
                this.selectedProject.IsInEditMode = true;
            }
        }
        #endregion

        #region Private Methods

        private void ChangeSorting(DopProjectsListSorterViewModel sorting, bool force) {
            // Nothing happens if either the current or the given sorter is null.
            if (this.SelectedSort != null && sorting != null) {
                sorting.IsChecked = true;
                if (this.SelectedSort == sorting) {
                    if (!force) {
                        // Flips the direction, Ascending to Descending and back, unless force
                        // keeps the direction just set.
                        sorting.Direction = (sorting.Direction == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    }
                }
                else {
                    // Switching to another sorter unchecks the old one and keeps the new one's
                    // stored direction.
                    this.SelectedSort.IsChecked = false;
                    this.SelectedSort = sorting;
                }

                // The chosen field and direction are written to Settings.Default each time, so
                // they can be restored through SetSorterFromFieldNameAndDirection.
                Settings.Default.SorterFieldName = this.SelectedSort.FieldName;
                Settings.Default.SorterDirection = this.SelectedSort.Direction;

                if (this.SorterChanged != null) {
                    this.SorterChanged(this, EventArgs.Empty);
                }
            }
        }

        private void SubscribeProjectsEvents() {
            foreach (DopProjectViewModel projectViewModel in this.projects) {
                projectViewModel.ProjectListChanged += RaiseProjectChanged;
                projectViewModel.Subscribe(RaiseProjectNameChanged, e => e.Name);
            }
        }

        private void UnsubscribeProjectsEvents() {
            foreach (DopProjectViewModel projectViewModel in this.projects) {
                projectViewModel.ProjectListChanged -= RaiseProjectChanged;
                projectViewModel.Unsubscribe(RaiseProjectNameChanged, e => e.Name);
                // Also cleans up each row, which detaches it from its IDopList.
                projectViewModel.Cleanup();
            }
        }

        private void RaiseProjectNameChanged(object sender, EventArgs e) {
            // The cast assumes the sender is a row, because only rows are subscribed with this
            // handler.
            var dopProjectViewModel = (DopProjectViewModel)sender;
            var handler = this.ProjectNameChanged;
            if (handler != null) { handler(dopProjectViewModel); }
        }

        private void RaiseProjectChanged(IDopList list) {
            Action<IDopList> handler = this.ProjectChanged;
            if (handler != null) {
                handler(list);
            }
        }
        #endregion

        private void Drag(Tuple<DragEventArgs, DopProjectViewModel> parameter) {
            DragEventArgs args = parameter.Item1;
            // Copy is offered only when the row accepts the data and no modal dialog is running on
            // this thread; Handled stops further handling of the event.
            bool value = parameter.Item2.CanAddItems(new DropCommandData(args.Data, null, true)) && !ComponentDispatcher.IsThreadModal;
            args.Effects = value ? DragDropEffects.Copy : DragDropEffects.None;
            args.Handled = true;
        }

        private void Drop(Tuple<DragEventArgs, DopProjectViewModel> parameter) {
            IDropCommandData dropCommandData = new DropCommandData(parameter.Item1.Data, null, false);

            DopProjectViewModel vm = parameter.Item2;
            // A row that refuses the data ends the drop without adding anything.
            if (vm != null && !vm.CanAddItems(dropCommandData)) {
                return;
            }

            if (vm != null) {
                Log.Helper.DopProjectsImportPlugin().Trace(
                    () => "Dropping"
                );
                vm.AddItems(dropCommandData);
                return;
            }
            // A drop with no target row is only logged as a warning.
            Log.Helper.DopProjectsImportPlugin().Warn(
                    () => "DopProjectsListViewModel - DopProjectViewModel for drop not found"
                );
        }
    }
}
