/*
 * Binds Ctrl+F to a shared command that shows the import tab, switches navigation to it, and then
 * gives focus to the search plugin's box. The plugin is resolved by the contract name
 * "SearchPlugin", which is the name the search plugin exports.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.ImportPlugins.Search.Plugin;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.Search.Commands
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType("OpenSearchCommand", typeof(BaseCommand))]
    public class OpenSearchCommand : ImportPluginCommand
    {
        private readonly IApplicationNavigationService navigationService;
        private readonly IImportPlugin searchPlugin;
        private readonly IImportTabViewModel importTabViewModel;

        /// <summary>
        /// The base constructor receives Key.F with ModifierKeys.Control, which sets the gesture
        /// that triggers ExecutedRoutedEvent.
        /// </summary>
        [ImportingConstructor]
        internal OpenSearchCommand([NotNull] IApplicationNavigationService navigationService,
            [Import("SearchPlugin"), NotNull] IImportPlugin searchPlugin,
            [NotNull] IImportTabViewModel importTabViewModel)
            : base(Key.F, ModifierKeys.Control)
        {
            this.navigationService = navigationService;
            this.searchPlugin = searchPlugin;
            this.importTabViewModel = importTabViewModel;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The tab is made visible and selected before BringSelectionIntoCenter runs, so the
            // box that call focuses and scrolls to is in the tab on screen.
            importTabViewModel.IsVisible = true;
            navigationService.SelectTab(ApplicationNavigationTab.Import);
            searchPlugin.BringSelectionIntoCenter();
        }
    }
}
