/*
 * Creates a project and fills it with given items, overriding CreateProject from
 * CreateProjectFromDataCommandBase; CreateProjectFromSelectionCommand calls it directly. The MEF
 * constructor chains to a second constructor and supplies DispatcherHelper.Instance. That second
 * constructor also accepts any IDispatcherHelper and hands it to the base class. Creation failures
 * never throw: they are logged and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Interfaces;

using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
    [ExportModuleType("DropDataInProjectCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DropDataInProjectCommand : CreateProjectFromDataCommandBase
    {
        [ImportingConstructor]
        internal DropDataInProjectCommand(
            IApplicationNavigationService navigationService,
            IDopItemFactory dopItemFactory,
            IMainWindowService mainWindowService,
            Lazy<IProjectImportPlugin> projectPlugin)
            : this(navigationService, dopItemFactory, mainWindowService, projectPlugin, DispatcherHelper.Instance)
        {
        }

        /// <summary>
        /// PostSharp NotNull contracts reject null arguments here. The dispatcher helper, item
        /// factory and main window service go only to the base class.
        /// </summary>
        internal DropDataInProjectCommand(
            [NotNull] IApplicationNavigationService navigationService,
            [NotNull] IDopItemFactory dopItemFactory,
            [NotNull] IMainWindowService mainWindowService,
            [NotNull] Lazy<IProjectImportPlugin> projectPlugin,
            [NotNull] IDispatcherHelper dispatcherHelper)
            : base(dispatcherHelper, dopItemFactory, mainWindowService)
        {
            this.navigationService = navigationService;
            this.projectPlugin = projectPlugin;
        }

        /// <summary>
        /// Example: with defaultName "" the plugin's parameterless CreateProject is called. With a
        /// non-empty name, CreateProject(defaultName, true) is called instead. If the plugin
        /// returns null, the method falls through to return null without adding items or
        /// navigating.
        /// </summary>
        internal override IEditableDopList CreateProject(string defaultName, IEnumerable<IDopItem> dopItemsToAdd)
        {
            try
            {
                var newProject = string.IsNullOrEmpty(defaultName) ? projectPlugin.Value.CreateProject() : projectPlugin.Value.CreateProject(defaultName, true);
                if (newProject != null)
                {
                    // A null item sequence is allowed and yields an empty new project.
                    if (dopItemsToAdd != null)
                    {
                        newProject.AddItems(dopItemsToAdd);
                    }

                    // Show project list
                    navigationService.SelectTab(ApplicationNavigationTab.Import);

                    return newProject;
                }
            }
            catch (Exception ex)
            {
                // This also catches exceptions from resolving the lazy plugin and from AddItems;
                // the caller only sees null.
                Log.Helper.DopProjectsImportPlugin().Error(ex, "CreateProject failed");
            }

            return null;
        }

        #region Private fields
        private readonly IApplicationNavigationService navigationService;
        private readonly Lazy<IProjectImportPlugin> projectPlugin;
        #endregion Private fields
    }
}
