/*
 * Switches the application to the Import tab when executed. Enabling is left to the base class.
 */
using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PluginBase.Import;

using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
    [ExportModuleType("OpenProjectBrowserCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class OpenProjectBrowserCommand : ImportPluginCommand
    {
        [ImportingConstructor]
        internal OpenProjectBrowserCommand(IApplicationNavigationService navigationService)
        {
            // Null is rejected at construction, so ExecutedRoutedEvent can use the field without
            // checking.
            if (navigationService == null)
                throw new ArgumentNullException("navigationService");

            this.navigationService = navigationService;
        }

        protected override void ExecutedRoutedEvent(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            navigationService.SelectTab(ApplicationNavigationTab.Import);
        }

        #region Private fields
        private readonly IApplicationNavigationService navigationService;
        #endregion Private fields
    }
}
