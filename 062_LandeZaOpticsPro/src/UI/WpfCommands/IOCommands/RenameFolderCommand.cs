/*
 * Exports a shared command bound to the F2 key through the BaseCommand constructor; its execute
 * handler is empty, so the gesture triggers no action from this class.
 */
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.IOCommands
{
    [ExportModuleType("RenameFolderCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RenameFolderCommand : Solvanex.UI.Commands.BaseCommand
    {
        #region Constructors

        public RenameFolderCommand()
            : base(Key.F2)
        {
        }

        #endregion

        #region Methods

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
        }

        #endregion
    }
}
