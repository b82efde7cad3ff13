/*
 * Creates a new project holding the items currently selected. It delegates to the shared
 * DropDataInProjectCommand and passes an empty name, so that command takes the plugin's
 * parameterless CreateProject path.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PluginBase.Import;

using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
    [ExportModuleType("CreateProjectFromSelectionCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CreateProjectFromSelectionCommand : ImportPluginCommand
    {
        [ImportingConstructor]
        public CreateProjectFromSelectionCommand(
            IDopSelectionManager selectionManager,
            [Import("DropDataInProjectCommand", typeof(Solvanex.UI.Commands.BaseCommand))] DropDataInProjectCommand dropDataInProjectCommand)
        {
            if (selectionManager == null)
                throw new ArgumentNullException("selectionManager");
            if (dropDataInProjectCommand == null)
                throw new ArgumentNullException("dropDataInProjectCommand");

            this.selectionManager = selectionManager;
            this.dropDataInProjectCommand = dropDataInProjectCommand;
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only while at least one item is selected. e.Handled is left
            // unset.
            e.CanExecute = selectionManager.SelectedItems.Any();
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The selection is copied to an array before the project is created, so the items
            // added are those selected when the command ran. The returned project, or null on
            // failure, is ignored.
            var selectedItems = selectionManager.SelectedItems.ToArray();
            dropDataInProjectCommand.CreateProject(string.Empty, selectedItems);
        }

        #region Private fields
        private readonly IDopSelectionManager selectionManager;
        private readonly DropDataInProjectCommand dropDataInProjectCommand;
        #endregion Private fields
    }
}
