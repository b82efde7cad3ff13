/*
 * Registers ExportImagesCommand as a project command. Its constructor and both routed handlers
 * have empty bodies, so executing it changes nothing and the can-execute query leaves the event
 * arguments as they arrived.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.ProjectCommands
{
    [ExportModuleType("ExportImagesCommand", typeof(BaseCommand))]
    public class ExportImagesCommand : ProjectCommand
    {
        #region Contructor

        public ExportImagesCommand()
        {
        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
        }

        protected override void CanExecuteRoutedEvent(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
        }
    }
}
