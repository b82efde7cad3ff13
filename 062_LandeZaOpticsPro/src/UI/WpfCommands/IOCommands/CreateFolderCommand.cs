/*
 * Exports a shared command under the name CreateFolderCommand that derives directly from
 * BaseCommand; its execute handler takes no action.
 */
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.IOCommands
{
    [ExportModuleType("CreateFolderCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CreateFolderCommand : Solvanex.UI.Commands.BaseCommand
    {
        #region Methods

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
        }

        #endregion
    }
}
