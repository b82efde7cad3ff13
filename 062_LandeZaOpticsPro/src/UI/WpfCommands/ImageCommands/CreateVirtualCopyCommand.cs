namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Lists;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Creates a virtual copy (same source file, cloned settings, next copy index) of every selected
    /// image. In a project the copies are added to the project; other lists show them once
    /// refreshed, as siblings of their source.
    /// </summary>
    [ExportModuleType("CreateVirtualCopyCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CreateVirtualCopyCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;

        [ImportingConstructor]
        public CreateVirtualCopyCommand(IDopSelectionManager selectionManager)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }

            this.selectionManager = selectionManager;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopList list = this.selectionManager.CurrentList;
            // A snapshot: adding the copies may change the selection.
            foreach (IDopInputItem item in this.selectionManager.SelectedItems.OfType<IDopInputItem>().ToList())
            {
                IDopInputItem virtualCopy = item.CreateVirtualCopy();
                var editableList = list as IEditableDopList;
                if (editableList != null)
                {
                    editableList.AddItem(virtualCopy);
                }
            }

            if (list != null && !(list is IEditableDopList))
            {
                list.RefreshItems();
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.selectionManager.CurrentList != null &&
                           this.selectionManager.SelectedItems != null &&
                           this.selectionManager.SelectedItems.OfType<IDopInputItem>().Any();
            e.Handled = true;
        }
    }
}
