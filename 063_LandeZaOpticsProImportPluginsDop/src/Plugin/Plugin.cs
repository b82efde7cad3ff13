using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Properties;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using ImportHistoryItem = LandeZa.OpticsPro.PluginBase.Import.ImportHistoryItem;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin
{
    /// <summary>
    /// The projects import plug-in (written: the first commit holds its callers but not the class).
    /// Shared, so the import plug-ins manager (as IImportPlugin) and the commands (as
    /// IProjectImportPlugin) get the same instance. It lists the catalogue's projects through the
    /// shared DopProjectsListViewModel, tells the manager when another project is selected, and
    /// keeps the last five opened projects as its history.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class Plugin : IProjectImportPlugin
    {
        internal const string PluginName = "DopProjectsImportPlugin";

        private readonly Dictionary<IDopUri, IImportHistoryItem> historyMap = new Dictionary<IDopUri, IImportHistoryItem>();
        private readonly IDopListFactory dopListFactory;
        private readonly Lazy<DopProjectsListViewModel> lazyProjectsListViewModel;
        private PluginUI ui;
        private bool isPopulated;
        private bool isSubscribed;
        private IDopList currentProjectList;

        [ImportingConstructor]
        public Plugin([NotNull] IDopListFactory dopListFactory, [NotNull] Lazy<DopProjectsListViewModel> lazyProjectsListViewModel)
        {
            this.dopListFactory = dopListFactory;
            this.lazyProjectsListViewModel = lazyProjectsListViewModel;
            Description = new DopProjectListDescription();
            HeaderDescriptor = new HeaderDescriptor(Resources.Projects);

            // Projects deleted since the history was saved drop out before anyone reads it.
            RestoreHistory();
            CleanHistory();
        }

        public event PluginListChangedHandler PluginListChanged;

        public event Action<IImportPlugin> VisibilityChanged;

        public IDopListDescription Description { get; private set; }

        /// <summary>
        /// The navigator of the plug-in: its DataContext is the PluginViewModel, and it shows the
        /// projects list. Created on first use.
        /// </summary>
        public PluginUI PluginUIObject
        {
            get
            {
                if (ui == null)
                {
                    // Follows the list before the view can change its selection.
                    ui = new PluginUI(new PluginViewModel(ProjectsListViewModel));
                }
                return ui;
            }
        }

        /// <summary>
        /// The shared list of projects (the one the view and the commands show); the plug-in
        /// follows its selection from the first use on.
        /// </summary>
        private DopProjectsListViewModel ProjectsListViewModel
        {
            get
            {
                if (!isSubscribed)
                {
                    isSubscribed = true;
                    lazyProjectsListViewModel.Value.ProjectChanged += OnProjectChanged;
                }
                return lazyProjectsListViewModel.Value;
            }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        public IEnumerable<IImportHistoryItem> History
        {
            get { return historyMap.Values; }
        }

        public ImageSource Icon
        {
            get { return Description.Icon; }
        }

        public string Name
        {
            get { return PluginName; }
        }

        /// <summary>
        /// Between the file system (10) and the external selections (30).
        /// </summary>
        public uint Order
        {
            get { return 20; }
        }

        public IHeaderDescriptor HeaderDescriptor { get; private set; }

        public Control View
        {
            get { return PluginUIObject.PluginNavigator; }
        }

        public IEditableDopList CreateProject()
        {
            return ProjectsListViewModel.CreateProject(Description, null, true);
        }

        public IEditableDopList CreateProject(string defaultName, bool isInEditMode)
        {
            return ProjectsListViewModel.CreateProject(Description, defaultName, isInEditMode);
        }

        public IEnumerable<IDopList> GetAllProjects()
        {
            return DopProjectListHandler.GetAllProjectLists(Description);
        }

        public IDopUri BuildUri([NotNull] string source)
        {
            return new DopUri(source);
        }

        public IDopList BuildCurrentList()
        {
            return currentProjectList;
        }

        /// <summary>
        /// The project is remembered, so that Restore(true) selects it in the list.
        /// </summary>
        public IDopList BuildListFromUri(IDopUri uri)
        {
            var list = dopListFactory.CreateDopList(uri, Description);
            if (list != null)
            {
                Settings.Default.LastBrowsedProject = list.DopListUri as DopUri;
            }
            return list;
        }

        /// <summary>
        /// Keyed by URI: adding a project again replaces its entry with a new date.
        /// </summary>
        public void AddToHistory(IDopUri uri, string name)
        {
            historyMap[uri] = new ImportHistoryItem(this, uri, name, DateTime.UtcNow);
            CleanHistory();
            SaveHistory();
        }

        public void ClearSelection()
        {
            ProjectsListViewModel.SelectedProject = null;
        }

        /// <summary>
        /// Loads the projects once; the selected plug-in also selects its last project again.
        /// </summary>
        public void Restore(bool isSelectedPlugin)
        {
            var projectsListViewModel = ProjectsListViewModel;
            if (!isPopulated)
            {
                isPopulated = true;
                projectsListViewModel.CreateAllProjectsViewModel(GetAllProjects());
                projectsListViewModel.SetSorterFromFieldNameAndDirection(Settings.Default.SorterFieldName, Settings.Default.SorterDirection);
            }

            if (isSelectedPlugin && Settings.Default.LastBrowsedProject != null)
            {
                var lastProject = projectsListViewModel.Projects.FirstOrDefault(p => Settings.Default.LastBrowsedProject.Equals(p.DopList.DopListUri));
                if (lastProject != null)
                {
                    projectsListViewModel.SelectedProject = lastProject;
                }
            }
        }

        public bool BringSelectionIntoCenter()
        {
            return PluginUIObject.ProjectsListView.BringSelectionToCenter(true);
        }

        public void Dispose()
        {
            if (isSubscribed)
            {
                lazyProjectsListViewModel.Value.ProjectChanged -= OnProjectChanged;
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// A project selected (or renamed) in the list becomes the plug-in's current list, goes to
        /// the history, and the manager is told; null when the selection is cleared.
        /// </summary>
        private void OnProjectChanged(IDopList project)
        {
            currentProjectList = project;
            if (project != null && project.DopListUri != null)
            {
                Settings.Default.LastBrowsedProject = project.DopListUri as DopUri;
                AddToHistory(project.DopListUri, project.Name);
            }

            Log.Helper.DopProjectsImportPlugin().Trace(() => "Project list changed");
            var handler = PluginListChanged;
            if (handler != null)
            {
                handler(this, new PluginListChangedEventArgs(this));
            }
        }

        private void CleanHistory()
        {
            historyMap.Keys.Where(uri => !dopListFactory.DopListExists(uri)).ToList().ForEach(uri => historyMap.Remove(uri));
        }

        private void RestoreHistory()
        {
            if (Settings.Default.History == null)
            {
                return;
            }

            foreach (var setting in Settings.Default.History)
            {
                var item = ImportHistoryItem.FromSetting(this, setting);
                historyMap[item.Uri] = item;
            }
        }

        private void SaveHistory()
        {
            Settings.Default.History = History.OrderByDescending(x => x.Timestamp).Select(x => x.ToSetting()).Take(5).ToArray();
        }
    }
}
