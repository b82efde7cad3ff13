/*
 * Opens the module installer as a modal window, built with three null arguments and HELP_MENU as
 * the install origin.
 */
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.OctopusClient;
using Solvanex.CafManagement;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("ShowCafsToInstallWindowCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShowCafsToInstallWindowCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            ModuleInstaller installerWin = ModuleInstaller.BuildModuleInstaller(null, null, null, CafInstallOrigin.HELP_MENU);
            // The builder can return null, and then nothing is shown.
            if (installerWin != null)
                installerWin.ShowDialog();
        }
    }
}
