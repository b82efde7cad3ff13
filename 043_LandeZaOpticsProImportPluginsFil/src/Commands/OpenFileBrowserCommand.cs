/*
 * Switches the application's navigation to the Import tab when the routed command executes. MEF
 * supplies the navigation service through the internal importing constructor, and because the part
 * is shared, one instance keeps it for the container's lifetime.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Commands
{
    [ExportModuleType("OpenFileBrowserCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenFileBrowserCommand : ImportPluginCommand
    {
        private readonly IApplicationNavigationService navigationService;

        /// <summary>
        /// Initializes a new instance of <see cref="OpenFileBrowserCommand"/> class.
        /// </summary>
        [ImportingConstructor]
        internal OpenFileBrowserCommand(IApplicationNavigationService navigationService)
        {
            // Fails at composition time, so a missing navigation service surfaces when the part is
            // created and not first when the command runs.
            if (navigationService == null) { throw new ArgumentNullException("navigationService"); }

            this.navigationService = navigationService;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            navigationService.SelectTab(ApplicationNavigationTab.Import);
        }
    }
}
