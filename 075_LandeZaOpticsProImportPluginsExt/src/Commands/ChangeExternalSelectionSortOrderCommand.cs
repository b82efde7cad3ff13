/*
 * Handles the sort-menu command for the external selection list and applies the chosen order and
 * direction to the list's view model. Picking the order that is already active flips its
 * direction, and picking a different order starts it ascending. The view model is held through
 * Lazy, so it is first resolved when the command first runs rather than when the command is
 * composed.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Commands
{
    [ExportModuleType("ChangeExternalSelectionSortOrderCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ChangeExternalSelectionSortOrderCommand : ImportPluginCommand
    {
        private readonly Lazy<IExternalSelectionsListViewModel> lazyExternalSelectionsListViewModel;

        [ImportingConstructor]
        internal ChangeExternalSelectionSortOrderCommand([NotNull] Lazy<IExternalSelectionsListViewModel> lazyExternalSelectionsListViewModel)
        {
            this.lazyExternalSelectionsListViewModel = lazyExternalSelectionsListViewModel;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var direction = ListSortDirection.Ascending;
            // The command parameter must be a boxed SortOrder; any other type makes this cast
            // throw.
            var sortOrder = (SortOrder)e.Parameter;

            // Example: if the list is sorted by some order ascending and that same order is picked
            // again, it becomes descending, and picking it again returns it to ascending.
            if (this.lazyExternalSelectionsListViewModel.Value.SortOrder == sortOrder)
            {
                direction = this.lazyExternalSelectionsListViewModel.Value.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;      
            }

            this.lazyExternalSelectionsListViewModel.Value.SetSortOrder(sortOrder, direction);
        }
    }
}
