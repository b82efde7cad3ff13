/*
 * Registers SelectImportPluginCommand, whose execution does nothing; whether it can run is left to
 * GeneralCommand.
 */
using System.Windows;
using System.Windows.Input;

using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PostSharp.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("SelectImportPluginCommand", typeof(BaseCommand))]
    public class SelectImportPluginCommand : GeneralCommand
    {
        #region Overrides

        /// <summary>
        /// Intentionally empty handler: running the command has no effect.
        /// </summary>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            
        }

        #endregion
    }
}
