/*
 * Runs the resource string MenuOnlineHelpURL through ProcessHelper.TryStart with no arguments when
 * the command executes, and is exported under the BaseCommand type.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PostSharp.Patterns.Diagnostics;

namespace LandeZa.OpticsPro.UI.Commands.GeneralCommands
{
    [ExportModuleType("OnlineHelpCommand", typeof(BaseCommand))]
    public class OnlineHelpCommand : LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands.GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // TryStart's result is ignored here, so a failed start is neither logged nor retried.
            ProcessHelper.Instance.TryStart(LandeZa.OpticsPro.Properties.Resources.MenuOnlineHelpURL, null);
        }
    }
}
