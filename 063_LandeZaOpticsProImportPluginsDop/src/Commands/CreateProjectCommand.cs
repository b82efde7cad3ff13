/*
 * Creates a new project, bound to the N key with Control through the base constructor. Before
 * creating, it makes the import tab visible and selects it. Any exception from the plugin is
 * logged and swallowed, so the command never fails outward. With no CanExecute override, whether
 * it is enabled is left to the base class.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using LandeZa.OpticsPro.ImportPlugins.DopProjects.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Import;

using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
    [ExportModuleType("CreateProjectCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CreateProjectCommand : ImportPluginCommand
    {
        [ImportingConstructor]
        public CreateProjectCommand(
            [NotNull] IApplicationNavigationService navigationService,
            [NotNull] Lazy<IProjectImportPlugin> projectPlugin,
            [NotNull] IImportTabViewModel importTabViewModel)
            : base(Key.N, ModifierKeys.Control)
        {
            this.navigationService = navigationService;
            this.projectPlugin = projectPlugin;
            this.importTabViewModel = importTabViewModel;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Import tab must be shown
            importTabViewModel.IsVisible = true;

            // Select our tab
            navigationService.SelectTab(ApplicationNavigationTab.Import);

            // Add new project
            try
            {
                // Reading Lazy.Value resolves the plugin on first use, so a failure to create the
                // plugin is caught and logged here as well. The returned project is not used.
                projectPlugin.Value.CreateProject();
            }
            catch (Exception ex)
            {
                // The error is only logged. e.Handled is not set on this path or on the success
                // path.
                Log.Helper.DopProjectsImportPlugin().Error(ex, "CreateProjectCommand failed");
            }
        }

        #region Private fields
        private readonly Lazy<IProjectImportPlugin> projectPlugin;
        private readonly IApplicationNavigationService navigationService;
        private readonly IImportTabViewModel importTabViewModel;
        #endregion Private fields
    }
}
