/*
 * Runs a manual update check: each execution looks up the DownloadHelper module through the
 * service locator and calls DoUpdateCheck with the Manual kind.
 */
using LandeZa.OpticsPro.Helper;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("CheckForUpdateCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CheckForUpdateCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var downloadHelper = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<DownloadHelper>(null);
            // A failed lookup is raised as an exception, so the command never silently does
            // nothing.
            if (downloadHelper == null)
                throw new NullReferenceException("DownloadHelper");

            downloadHelper.DoUpdateCheck(DownloadHelper.UpdateCheck.Manual);
        }
    }
}
