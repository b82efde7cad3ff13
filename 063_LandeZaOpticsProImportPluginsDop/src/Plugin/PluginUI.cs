using System;
using System.Windows.Controls;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.UI;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin
{
    /// <summary>
    /// The plug-in's view (written with the plug-in): the navigator's DataContext is the
    /// PluginViewModel that the commands read (PluginUIObject.PluginNavigator.DataContext), and it
    /// shows the projects list bound to that view model's ProjectsListViewModel.
    /// </summary>
    internal class PluginUI
    {
        private readonly PluginViewModel pluginViewModel;
        private readonly ProjectsListView projectsListView;
        private readonly ContentControl pluginNavigator;

        public PluginUI(PluginViewModel pluginViewModel)
        {
            if (pluginViewModel == null)
            {
                throw new ArgumentNullException("pluginViewModel");
            }

            this.pluginViewModel = pluginViewModel;
            projectsListView = new ProjectsListView { DataContext = pluginViewModel.ProjectsListViewModel };
            pluginNavigator = new ContentControl { DataContext = pluginViewModel, Content = projectsListView };
        }

        public Control PluginNavigator
        {
            get { return pluginNavigator; }
        }

        internal ProjectsListView ProjectsListView
        {
            get { return projectsListView; }
        }

        internal DopProjectsListViewModel ProjectsListViewModel
        {
            get { return pluginViewModel.ProjectsListViewModel; }
        }
    }
}
